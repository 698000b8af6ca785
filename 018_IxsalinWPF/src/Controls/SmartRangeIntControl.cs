/*
 * Shows a whole number kept in a SmartRangeIntHolder and lets it change through a bound text box,
 * two repeat buttons or the arrow keys, with a text block as the read-only view. The holder is the
 * shared state: the SmartRangeInt property is passed into it, the text box binds two-way to its
 * Value.Value, the buttons and keys call its GoForward and GoBack actions, and its Value.Updated
 * event runs Assert to rewrite both texts. Template parts are only found in OnApplyTemplate, so
 * most methods check for a part first and do nothing until the template has been applied.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Ixsalin.Core;
using System.Windows.Data;
using System.Windows.Input;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// The template must supply parts named UpButton and DownButton (IxsalinRepeatButton), TextBox
    /// and TextBlock, because OnApplyTemplate uses all four without null checks.
    /// </summary>
    public class SmartRangeIntControl : Control
    {
        public static readonly DependencyProperty SmartRangeIntProperty;
        public static readonly DependencyProperty AllowTypeValueProperty;
        public static readonly DependencyProperty AllowKeyboardControlProperty;
        public static readonly DependencyProperty LeftArrowButtonStyleProperty;
        public static readonly DependencyProperty RightArrowButtonStyleProperty;

        /// <summary>
        /// Created by whichever runs first, AssertSmartRangeInt or OnApplyTemplate, and then kept,
        /// so the binding, buttons and keys all act on one holder.
        /// </summary>
        private SmartRangeIntHolder rangeHolder;        
        private IxsalinRepeatButton upButton;
        private IxsalinRepeatButton downButton;
        private TextBox textBox;
        private TextBlock textBlock;
        /// <summary>
        /// Set only while Assert writes the text, so that OnTextBoxTextChanged can tell its own
        /// echo from user typing.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// Setting this runs OnSmartRangeIntChanged, which passes the new object to
        /// rangeHolder.SetFrom; the control then reads and changes the holder rather than this
        /// object.
        /// </summary>
        public ISmartRangeInt SmartRangeInt
        {
            get
            {
                return GetValue(SmartRangeIntProperty) as ISmartRangeInt;
            }
            set
            {
                SetValue(SmartRangeIntProperty, value);
            }
        }

        /// <summary>
        /// True shows the editable text box, false shows the text block in its place.
        /// </summary>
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

        /// <summary>
        /// Registered without a change callback because OnKeyUp reads it on every key release, so a
        /// change applies from the next key.
        /// </summary>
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
                return GetValue(LeftArrowButtonStyleProperty) as Style;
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
                return GetValue(RightArrowButtonStyleProperty) as Style;
            }
            set
            {
                SetValue(RightArrowButtonStyleProperty, value);
            }
        }

        /// <summary>
        /// The property callbacks act only when the owner really is a SmartRangeIntControl and hand
        /// off to instance methods.
        /// </summary>
        private static void OnSmartRangeIntChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SmartRangeIntControl control = obj as SmartRangeIntControl;

            if (control != null)
            {
                control.AssertSmartRangeInt();
            }
        }
        private static void OnAllowTypeValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SmartRangeIntControl control = obj as SmartRangeIntControl;

            if (control != null)
            {
                control.AssertAllowTypeValue();
            }
        }
        /// <summary>
        /// The style setters ignore the change until the template has supplied the buttons;
        /// OnApplyTemplate applies the current styles then.
        /// </summary>
        private static void OnLeftArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SmartRangeIntControl control = obj as SmartRangeIntControl;

            if (control != null)
            {
                control.SetLeftArrowButtonStyle(control.LeftArrowButtonStyle);
            }
        }
        private static void OnRightArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SmartRangeIntControl control = obj as SmartRangeIntControl;

            if (control != null)
            {
                control.SetRightArrowButtonStyle(control.RightArrowButtonStyle);
            }
        }        

        /// <summary>
        /// Defaults: no SmartRangeInt, typing and keyboard stepping both on, no arrow styles.
        /// </summary>
        static SmartRangeIntControl()
        {

            SmartRangeIntProperty = DependencyProperty.RegisterAttached("SmartRangeInt",
                                                                             typeof(ISmartRangeInt),
                                                                             typeof(SmartRangeIntControl),
                                                                             new FrameworkPropertyMetadata(null, OnSmartRangeIntChanged));
            AllowTypeValueProperty = DependencyProperty.RegisterAttached("AllowTypeValue",
                                                                             typeof(bool),
                                                                             typeof(SmartRangeIntControl),
                                                                             new FrameworkPropertyMetadata(true, OnAllowTypeValueChanged));
            AllowKeyboardControlProperty = DependencyProperty.RegisterAttached("AllowKeyboardControl",
                                                                             typeof(bool),
                                                                             typeof(SmartRangeIntControl),
                                                                             new PropertyMetadata(true));
            LeftArrowButtonStyleProperty = DependencyProperty.RegisterAttached("LeftArrowButtonStyle",
                                                                             typeof(Style),
                                                                             typeof(SmartRangeIntControl),
                                                                             new PropertyMetadata(OnLeftArrowButtonStyleChanged));            
            RightArrowButtonStyleProperty = DependencyProperty.RegisterAttached("RightArrowButtonStyle",
                                                                             typeof(Style),
                                                                             typeof(SmartRangeIntControl),
                                                                             new PropertyMetadata(OnRightArrowButtonStyleChanged));

            // Makes WPF look up a theme style keyed by this type, which is what provides the
            // template with the named parts.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SmartRangeIntControl), new FrameworkPropertyMetadata(typeof(SmartRangeIntControl)));            
        }        
        

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.isUpdating = false;
            this.upButton = Template.FindName("UpButton", this) as IxsalinRepeatButton;
            this.downButton = Template.FindName("DownButton", this) as IxsalinRepeatButton;
            this.textBox = Template.FindName("TextBox", this) as TextBox;
            this.textBlock = Template.FindName("TextBlock", this) as TextBlock;

            // A SmartRangeInt set before the template was applied has already created and filled
            // the holder, so it is kept here.
            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeIntHolder();
            }

            // The path resolves against the holder through the DataContext set below, and
            // PropertyChanged pushes every keystroke through the validation rule, which is built
            // with the same holder.
            Binding rangeBind = new Binding("Value.Value");
            rangeBind.Mode = BindingMode.TwoWay;
            rangeBind.ValidationRules.Add(new SmartRangeIntValidation(rangeHolder));
            rangeBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textBox.SetBinding(TextBox.TextProperty, rangeBind);
            textBox.DataContext = rangeHolder;

            upButton.Action = rangeHolder.GoForward;
            upButton.ButtonStyle = RightArrowButtonStyle;
            downButton.Action = rangeHolder.GoBack;
            downButton.ButtonStyle = LeftArrowButtonStyle;

            // Any change of the holder's value, from buttons, keys or SetFrom, rewrites both text
            // parts.
            rangeHolder.Value.Updated -= Assert;
            rangeHolder.Value.Updated += Assert;

            this.KeyUp -= OnKeyUp;
            this.KeyUp += OnKeyUp;
            this.IsEnabledChanged -= OnRangeControlIsEnabledChanged;
            this.IsEnabledChanged += OnRangeControlIsEnabledChanged;

            // Run last so the parts found above show the right part, the current value and the
            // enabled state at once.
            AssertAllowTypeValue();
            Assert();
            AssertIsEnabled();
        }
        private void SetLeftArrowButtonStyle(Style style)
        {
            if (downButton != null)
            {
                downButton.ButtonStyle = style;
            }
        }
        private void SetRightArrowButtonStyle(Style style)
        {
            if (upButton != null)
            {
                upButton.ButtonStyle = style;
            }
        }
        /// <summary>
        /// Left and Down step back, Up and Right step forward, and every other key is ignored; both
        /// paths go through the same holder actions the buttons use.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (!AllowKeyboardControl)
            {
                return;
            }

            switch (e.Key)
            {
                default:
                    return;
                case Key.Left:
                case Key.Down:
                    this.rangeHolder.GoBack.Perform();
                    break;
                case Key.Up:
                case Key.Right:
                    this.rangeHolder.GoForward.Perform();
                    break;
            }            
        }
        /// <summary>
        /// Lets a digit through, a "." only while the box holds none, and anything starting with
        /// "-"; all else is marked handled, which blocks it. Typing "5" passes, "a" is blocked, a
        /// second "." is blocked.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double value;

            if (double.TryParse(e.Text, out value))
            {
                return;
            }

            if (e.Text.EndsWith(".") && !textBox.Text.Contains("."))
            {
                return;
            }

            if (e.Text.StartsWith("-"))
            {
                return;
            }

            e.Handled = true;
        }
        /// <summary>
        /// Empty text counts as 0, and a lone "-" is left alone so a negative number can still be
        /// typed; for example "-" waits, then "-4" stores -4.
        /// </summary>
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (isUpdating)
            { 
                return; 
            }

            string text = string.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;

            if (text == "-")
            {
                return;
            }

            int parsed;
            if (int.TryParse(text, out parsed))
            {
                rangeHolder.Value.Value = parsed;
            }
        }
        
        /// <summary>
        /// Differs from the inherited two-argument SetValue used by the property wrappers by its
        /// single int parameter; it writes the holder first, then both text parts.
        /// </summary>
        private void SetValue(int value)
        {
            if (textBox == null)
                return;
            rangeHolder.Value.Value = value;
            textBox.Text = value.ToString();
            textBlock.Text = textBox.Text;
        }
        private void AssertAllowTypeValue()
        {
            // A missing text block means the template is not applied yet; OnApplyTemplate calls
            // this again once it is.
            if (textBlock == null)
                return;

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
        /// A control can receive SmartRangeInt before its template, so the holder is created here
        /// if needed and Assert then quietly does nothing.
        /// </summary>
        private void AssertSmartRangeInt()
        {
            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeIntHolder();
            }

            rangeHolder.SetFrom(SmartRangeInt);
            Assert();
        }

        private void Assert()
        {
            // upButton stands as the sign that the template parts exist.
            if (upButton == null)
            {
                return;
            }

            int value = rangeHolder.Value.Value;
            string valueString = value.ToString();

            isUpdating = true;

            // The text block copies the text box so both views agree whichever one AllowTypeValue
            // shows.
            textBox.Text = valueString;
            textBlock.Text = textBox.Text;

            isUpdating = false;
        }

        private void OnRangeControlIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AssertIsEnabled();
        }

        /// <summary>
        /// Collapsed rather than hidden, so the disabled control takes no room for the buttons; it
        /// has no null checks and so relies on being called only after OnApplyTemplate.
        /// </summary>
        private void AssertIsEnabled()
        {
            Visibility visibility = this.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
            upButton.Visibility = visibility;
            downButton.Visibility = visibility;
        }

        private void AssertDisplayType()
        {
            this.Assert();
        }
    }

}
