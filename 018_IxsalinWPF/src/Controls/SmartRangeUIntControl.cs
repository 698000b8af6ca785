/*
 * A WPF templated control that shows an unsigned integer kept in a range holder. The user can step
 * the value with two repeat buttons or the arrow keys, and can optionally type it into a text box.
 * The dependency properties carry settings in. OnApplyTemplate looks up the named template parts,
 * binds the text box two-way to the holder's value with a validation rule, wires the buttons to
 * the holder's forward and back actions, and subscribes to the value's Updated event. Updates
 * raised by that event come back through Assert, which rewrites both text elements. Property
 * callbacks that run before the template exists only touch the holder or return early, and
 * OnApplyTemplate replays that state once the parts are found.
 */
namespace Ixsalin.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Ixsalin.Core;

    /// <summary>
    /// Class which represents a range control based on a uint base
    /// </summary>
    public class SmartRangeUIntControl : Control
    {
        #region Declarations

        /// <summary>
        /// The source range. A change copies it into rangeHolder through SetFrom, and does not keep
        /// the given object as the holder itself.
        /// </summary>
        public static readonly DependencyProperty
            SmartRangeUIntProperty = DependencyProperty.RegisterAttached(
                "SmartRangeUInt",
                typeof(ISmartRangeUInt),
                typeof(SmartRangeUIntControl),
                new FrameworkPropertyMetadata(null, OnSmartRangeUIntChanged));

        /// <summary>
        /// Defaults to true, which shows the editable text box; false shows the read-only text
        /// block instead.
        /// </summary>
        public static readonly DependencyProperty
            AllowTypeValueProperty = DependencyProperty.RegisterAttached(
                "AllowTypeValue",
                typeof(bool),
                typeof(SmartRangeUIntControl),
                new FrameworkPropertyMetadata(true, OnAllowTypeValueChanged));

        /// <summary>
        /// Has no change callback: OnKeyUp reads it each time a key is released, so a change takes
        /// effect on the next key.
        /// </summary>
        public static readonly DependencyProperty
            AllowKeyboardControlProperty = DependencyProperty.RegisterAttached(
                "AllowKeyboardControl",
                typeof(bool),
                typeof(SmartRangeUIntControl),
                new PropertyMetadata(true));

        /// <summary>
        /// The left arrow style is applied to the DownButton part, which steps the value back.
        /// </summary>
        public static readonly DependencyProperty
            LeftArrowButtonStyleProperty = DependencyProperty.RegisterAttached(
                "LeftArrowButtonStyle",
                typeof(Style),
                typeof(SmartRangeUIntControl),
                new PropertyMetadata(OnLeftArrowButtonStyleChanged));

        /// <summary>
        /// The right arrow style is applied to the UpButton part, which steps the value forward.
        /// </summary>
        public static readonly DependencyProperty
            RightArrowButtonStyleProperty = DependencyProperty.RegisterAttached(
                "RightArrowButtonStyle",
                typeof(Style),
                typeof(SmartRangeUIntControl),
                new PropertyMetadata(OnRightArrowButtonStyleChanged));
                
        #endregion

        #region Members
        
        /// <summary>
        /// Made lazily by whichever runs first, OnApplyTemplate or AssertSmartRangeUInt, so a range
        /// set before the template is applied is kept rather than replaced.
        /// </summary>
        private SmartRangeUIntHolder rangeHolder;

        private IxsalinRepeatButton upButton;
        private IxsalinRepeatButton downButton;
        private TextBox         textBox;
        private TextBlock       textBlock;
        /// <summary>
        /// Raised only while Assert rewrites the text, so OnTextBoxTextChanged returns without
        /// writing the same number back into the holder.
        /// </summary>
        private bool            isUpdating;

        #endregion

        #region Properties

        public ISmartRangeUInt SmartRangeUInt
        {
            get
            {
                return (ISmartRangeUInt)GetValue(SmartRangeUIntProperty);
            }
            set
            {
                SetValue(SmartRangeUIntProperty, value);
            }
        }

        public bool AllowTypeValue
        {
            get
            {
                return (bool)GetValue(AllowTypeValueProperty);
            }
            set
            {
                SetValue(AllowTypeValueProperty, value);
            }
        }

        public bool AllowKeyboardControl
        {
            get
            {
                return (bool)GetValue(AllowKeyboardControlProperty);
            }
            set
            {
                SetValue(AllowKeyboardControlProperty, value);
            }
        }

        public Style LeftArrowButtonStyle
        {
            get
            {
                return (Style)GetValue(LeftArrowButtonStyleProperty);
            }
            set
            {
                SetValue(LeftArrowButtonStyleProperty, value);
            }
        }

        public Style RightArrowButtonStyle
        {
            get
            {
                return (Style)GetValue(RightArrowButtonStyleProperty);
            }
            set
            {
                SetValue(RightArrowButtonStyleProperty, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Points the default style key at this type, so WPF looks up a theme style keyed by
        /// SmartRangeUIntControl to supply the template with the named parts.
        /// </summary>
        static SmartRangeUIntControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmartRangeUIntControl), new FrameworkPropertyMetadata(typeof(SmartRangeUIntControl)));
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Called when [apply template].
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Part fields are refreshed on every template application; a part with the wrong type
            // becomes null through the as casts.
            base.OnApplyTemplate();
            isUpdating = false;
            upButton = Template.FindName("UpButton", this) as IxsalinRepeatButton;
            downButton = Template.FindName("DownButton", this) as IxsalinRepeatButton;
            textBox = Template.FindName("TextBox", this) as TextBox;
            textBlock = Template.FindName("TextBlock", this) as TextBlock;

            // Keeps a holder already filled by an earlier SmartRangeUInt change, so its range and
            // value survive into the new template.
            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeUIntHolder();
            }

            // The path is taken relative to the text box DataContext, set below to the holder, so
            // it reads the holder's Value.Value.
            var b = new Binding("Value.Value");
            b.Mode = BindingMode.TwoWay;
            // The rule receives the holder itself, and PropertyChanged pushes each keystroke to
            // the source, so typed text is checked on every change.
            b.ValidationRules.Add(new SmartRangeUIntValidation(rangeHolder));
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textBox.SetBinding(TextBox.TextProperty, b);
            textBox.DataContext = rangeHolder;

            // The buttons run the holder's actions directly, so stepping does not go through this
            // control; the new value only shows through the Updated subscription below.
            upButton.Action = rangeHolder.GoForward;
            upButton.ButtonStyle = this.RightArrowButtonStyle;
            downButton.Action = rangeHolder.GoBack;
            downButton.ButtonStyle = this.LeftArrowButtonStyle;

            // Removing before adding keeps exactly one subscription when the template is applied
            // more than once.
            rangeHolder.Value.Updated -= new SimpleHandler(Assert);
            rangeHolder.Value.Updated += new SimpleHandler(Assert);

            // Same remove-then-add pattern, so a reapplied template does not run OnKeyUp or the
            // enabled handler twice per event.
            this.KeyUp -= OnKeyUp;
            this.KeyUp += OnKeyUp;
            this.IsEnabledChanged -= OnRangeControlIsEnabledChanged;
            this.IsEnabledChanged += OnRangeControlIsEnabledChanged;

            // Replays settings that may have arrived before the parts existed: visibility mode,
            // current text, then button visibility.
            AssertAllowTypeValue();
            Assert();
            AssertIsEnabled();
        }
        
        #endregion
        
        #region Event Handling

        /// <summary>
        /// Returns quietly before the template is applied; OnApplyTemplate assigns the style later
        /// from the property.
        /// </summary>
        private void SetLeftArrowButtonStyle(Style style)
        {
            if(downButton != null)
            {
                this.downButton.ButtonStyle = style;
            }
        }

        private void SetRightArrowButtonStyle(Style style)
        {
            if (upButton != null)
            {
                this.upButton.ButtonStyle = style;
            }
        }

        /// <summary>
        /// The properties are registered as attached, so the callback can fire for other element
        /// types; the as check makes it do nothing for them.
        /// </summary>
        private static void OnSmartRangeUIntChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartRangeUIntControl;
            if (control != null)
            {
                control.AssertSmartRangeUInt();
            }
        }

        private static void OnAllowTypeValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartRangeUIntControl;
            if (control != null)
            {
                control.AssertAllowTypeValue();
            }
        }

        private static void OnLeftArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartRangeUIntControl;
            if(control != null)
            {
                control.SetLeftArrowButtonStyle(control.LeftArrowButtonStyle);
            }
        }

        private static void OnRightArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartRangeUIntControl;
            if (control != null)
            {
                control.SetRightArrowButtonStyle(control.RightArrowButtonStyle);
            }
        }
        
        /// <summary>
        /// Handled on key release, so holding a key produces one step, unlike the repeat buttons.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            //do nothing if not enabled
            if(!this.AllowKeyboardControl)
            {
                return;
            }

            // Left and Down step back, Up and Right step forward; any other key is ignored.
            switch (e.Key)
            {
                    //go back on some keys
                case Key.Left:
                case Key.Down:
                    rangeHolder.GoBack.Perform();
                    break;
                case Key.Up:
                case Key.Right:
                    rangeHolder.GoForward.Perform();
                    break;
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double result;
            if (double.TryParse(e.Text, out result))
            {
                return;
            }
            if (e.Text.EndsWith(".") && !this.textBox.Text.Contains("."))
            {
                return;
            }
            if (e.Text.StartsWith("-"))
            {
                return;
            }
            e.Handled = true;
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.isUpdating)
            {
                return;
            }
            var v = string.IsNullOrEmpty(this.textBox.Text) ? "0" : this.textBox.Text;
            if (v == "-")
            {
                return;
            }
            uint parsed;
            if (uint.TryParse(v, out parsed))
            {
                this.rangeHolder.Value.Value = parsed;
            }
        }

        #endregion

        #region Internal Method

        private void SetValue(uint value)
        {
            if (textBox == null)
            {
                return;
            }

            this.rangeHolder.Value.Value = value;
            this.textBox.Text = value.ToString();
            this.textBlock.Text = textBox.Text;
        }

        #endregion
        #region Assertion

        /// <summary>
        /// Before the template is applied textBlock is null and nothing changes; OnApplyTemplate
        /// calls this again afterwards.
        /// </summary>
        private void AssertAllowTypeValue()
        {
            if(textBlock == null)
            {
                return;
            }
            if (AllowTypeValue)
            {
                textBox.Visibility = Visibility.Visible;
                textBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                textBox.Visibility = Visibility.Collapsed;
                textBlock.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// May run before OnApplyTemplate, in which case it creates the holder that OnApplyTemplate
        /// will then reuse.
        /// </summary>
        private void AssertSmartRangeUInt()
        {
            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeUIntHolder();
            }
            // Assert is called explicitly here, and returns early while the template parts are
            // still missing.
            rangeHolder.SetFrom(SmartRangeUInt);
            Assert();
        }

        /// <summary>
        /// The null upButton check is the signal that the template has not been applied yet.
        /// </summary>
        private void Assert()
        {
            if(upButton == null)
            {
                return;
            }
            var value = rangeHolder.Value.Value;
            var s = value.ToString();
            // For a value of 42, both the text box and the text block end up showing "42".
            this.isUpdating = true;
            this.textBox.Text = s;
            this.textBlock.Text = this.textBox.Text;
            this.isUpdating = false;
        }

        private void OnRangeControlIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AssertIsEnabled();
        }

        /// <summary>
        /// Disabling the control collapses both arrow buttons instead of only greying them out; the
        /// text elements stay visible.
        /// </summary>
        private void AssertIsEnabled()
        {
            var visibility = IsEnabled ? Visibility.Visible : Visibility.Collapsed;
            upButton.Visibility = visibility;
            downButton.Visibility = visibility;
        }

        private void AssertDisplayType()
        {
            this.Assert();
        }
        #endregion
    }
}
