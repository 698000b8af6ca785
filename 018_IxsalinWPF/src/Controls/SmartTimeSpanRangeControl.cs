/*
 * Edits a time span as a number of seconds, with step buttons, arrow keys and, optionally, a text
 * box for typing. The bound SmartRangeTimeSpan is loaded into a private SmartRangeTimeSpanHolder.
 * Updates to its Value, Min or Max call Assert, which rewrites the text box, the read-only text
 * block and the SmartHandler<double> that the text box is bound to. Typed text flows the other
 * way: the binding writes it to smartDouble, and smartDouble's Updated handler turns the seconds
 * back into a TimeSpan in the holder. The template parts are looked up in OnApplyTemplate, and
 * most methods that touch them return early until that has run.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    public class SmartTimeSpanRangeControl : Control
    {
        public ISmartRangeTimeSpan SmartRangeTimeSpan
        {
            get { return (ISmartRangeTimeSpan)GetValue(SmartRangeTimeSpanProperty); }
            set { SetValue(SmartRangeTimeSpanProperty, value); }
        }


        public bool AllowTypeValue
        {
            get { return (bool)GetValue(AllowTypeValueProperty); }
            set { SetValue(AllowTypeValueProperty, value); }
        }

        public bool AllowKeyboardControl
        {
            get { return (bool)GetValue(AllowKeyboardControlProperty); }
            set { SetValue(AllowKeyboardControlProperty, value); }
        }

        public Style LeftArrowButtonStyle
        {
            get { return (Style)GetValue(LeftArrowButtonStyleProperty); }
            set { SetValue(LeftArrowButtonStyleProperty, value); }
        }

        public Style RightArrowButtonStyle
        {
            get { return (Style)GetValue(RightArrowButtonStyleProperty); }
            set { SetValue(RightArrowButtonStyleProperty, value); }
        }


        /// <summary>
        /// Registered as attached, so it can be set on any element, but OnSmartRangeIntChanged acts
        /// only on this control. The holder is created on demand there, so the value may arrive
        /// before the template.
        /// </summary>
        public static readonly DependencyProperty SmartRangeTimeSpanProperty =
            DependencyProperty.RegisterAttached("SmartRangeTimeSpan", typeof(ISmartRangeTimeSpan), typeof(SmartTimeSpanRangeControl),
                                                new FrameworkPropertyMetadata(null, OnSmartRangeIntChanged));

        /// <summary>
        /// Defaults to true, which shows the editable text box; false shows the text block instead.
        /// </summary>
        public static readonly DependencyProperty AllowTypeValueProperty =
            DependencyProperty.RegisterAttached("AllowTypeValue", typeof(bool), typeof(SmartTimeSpanRangeControl),
                                                new FrameworkPropertyMetadata(true, OnAllowTypeValueChanged));

        public static readonly DependencyProperty AllowKeyboardControlProperty =
            DependencyProperty.RegisterAttached("AllowKeyboardControl", typeof (bool), typeof (SmartTimeSpanRangeControl),
                                                new PropertyMetadata(true));

        /// <summary>
        /// Forwarded to the down button once it exists. OnApplyTemplate also copies the current
        /// value, so a style set before the template is applied still takes effect.
        /// </summary>
        public static readonly DependencyProperty LeftArrowButtonStyleProperty =
            DependencyProperty.RegisterAttached("LeftArrowButtonStyle", typeof (Style), typeof (SmartTimeSpanRangeControl),
                                                new PropertyMetadata(OnLeftArrowButtonStyleChanged));

        public static readonly DependencyProperty RightArrowButtonStyleProperty =
            DependencyProperty.RegisterAttached("RightArrowButtonStyle", typeof (Style), typeof (SmartTimeSpanRangeControl),
                                                new PropertyMetadata(OnRightArrowButtonStyleChanged));

        private static void OnSmartRangeIntChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartTimeSpanRangeControl;
            if (control == null)
            {
                return;
            }
            control.AssertSmartRangeTimeSpan();
        }

        private static void OnAllowTypeValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartTimeSpanRangeControl;
            if (control == null)
            {
                return;
            }
            control.AssertAllowTypeValue();
        }

        private static void OnLeftArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartTimeSpanRangeControl;
            if (control == null)
            {
                return;
            }
            control.SetLeftArrowButtonStyle(control.LeftArrowButtonStyle);
        }

        private static void OnRightArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartTimeSpanRangeControl;
            if (control == null)
            {
                return;
            }
            control.SetRightArrowButtonStyle(control.RightArrowButtonStyle);
        }

        static SmartTimeSpanRangeControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmartTimeSpanRangeControl), new FrameworkPropertyMetadata(typeof(SmartTimeSpanRangeControl)));
        }

        /// <summary>
        /// Created by OnApplyTemplate or by AssertSmartRangeTimeSpan, whichever runs first; both
        /// check for null, so only one instance is made.
        /// </summary>
        private SmartRangeTimeSpanHolder rangeHolder;
        private SmartHandler<double> smartDouble; // to bind with the textbox
        private bool updatingFromText;

        private IxsalinRepeatButton upButton;
        private IxsalinRepeatButton downButton;
        private TextBox textBox;
        private TextBlock textBlock;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply parts named UpButton, DownButton, TextBox and TextBlock;
            // the text box and the buttons are used below without null checks.
            upButton = Template.FindName("UpButton", this) as IxsalinRepeatButton;
            downButton = Template.FindName("DownButton", this) as IxsalinRepeatButton;
            textBox = Template.FindName("TextBox", this) as TextBox;
            textBlock = Template.FindName("TextBlock", this) as TextBlock;

            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeTimeSpanHolder();
            }

            // Starts at 1.0 second until Assert, at the end of this method, copies the holder's
            // value over it. Typed 2.5 becomes TimeSpan.FromSeconds(2.5) in the holder.
            smartDouble = new SmartHandler<double>(1.0);
            smartDouble.Updated += () =>
            {
                updatingFromText = true;
                try
                {
                    rangeHolder.Value.Value = TimeSpan.FromSeconds(smartDouble.Value);
                }
                finally
                {
                    updatingFromText = false;
                }
            };

            // Two-way binding on smartDouble.Value, pushed on every keystroke. The validation rule
            // is given the holder, and text it rejects is not written to the source.
            var binding = new Binding("Value");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidationRules.Add(new SmartRangeTimeSpanValidation(rangeHolder));
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textBox.SetBinding(TextBox.TextProperty, binding);
            textBox.DataContext = smartDouble;

            // Replaces a typed comma with a dot, e.g. "1,5" becomes "1.5", but only when the
            // result parses as an invariant-culture number. The caret is kept, clamped to the new
            // length. Setting Text raises TextChanged again, which then stops because no comma is
            // left.
            textBox.TextChanged += (sender, e) =>
            {
                var tbox = sender as TextBox;
                if (tbox == null || string.IsNullOrWhiteSpace(tbox.Text))
                {
                    return;
                }
                if (tbox.Text.Contains(','))
                {
                    var t = tbox.Text.Replace(',', '.');
                    double value;
                    if (Double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        var caretIndex = tbox.CaretIndex;
                        tbox.Text = t;
                        tbox.CaretIndex = Math.Min(caretIndex, tbox.Text.Length);
                    }
                }
            };

            // The step buttons run the holder's GoForward and GoBack actions directly; the result
            // reaches the display through the Value.Updated subscription below.
            upButton.Action = rangeHolder.GoForward;
            upButton.ButtonStyle = RightArrowButtonStyle;
            downButton.Action = rangeHolder.GoBack;
            downButton.ButtonStyle = LeftArrowButtonStyle;

            // Any change to the value or the bounds, whether from buttons, keys, typing or
            // SetFrom, refreshes the display.
            rangeHolder.Value.Updated -= Assert;
            rangeHolder.Min.Updated -= Assert;
            rangeHolder.Max.Updated -= Assert;
            rangeHolder.Value.Updated += Assert;
            rangeHolder.Min.Updated += Assert;
            rangeHolder.Max.Updated += Assert;

            KeyUp -= OnKeyUp;
            IsEnabledChanged -= OnRangeControlIsEnabledChanged;
            KeyUp += OnKeyUp;
            IsEnabledChanged += OnRangeControlIsEnabledChanged;

            // Must come last: Assert needs smartDouble and the parts found above, and
            // AssertIsEnabled has no null checks of its own.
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
        /// Registered on the control itself, so key releases bubbling up from the text box also
        /// step the value. Right or Up go forward, Left or Down go back, and other keys are
        /// ignored.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (!AllowKeyboardControl)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Right:
                case Key.Up:
                    rangeHolder.GoForward.Perform();
                    break;
                case Key.Left:
                case Key.Down:
                    rangeHolder.GoBack.Perform();
                    break;
            }
        }

        /// <summary>
        /// Lets through text that parses as a double in the current culture, a trailing dot when
        /// the box has no dot yet, or a leading minus. Anything else is marked handled and is not
        /// inserted; e.g. typing "." into "1.5" is blocked.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double value;
            if (Double.TryParse(e.Text, out value))
            {
                return;
            }
            if (e.Text.EndsWith(".") && (!textBox.Text.Contains(".")))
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
        /// Takes one argument, so it does not clash with the two-argument DependencyObject.SetValue
        /// that the property setters call. Returns before the template is applied.
        /// </summary>
        private void SetValue(TimeSpan value)
        {
            if (textBox == null)
            {
                return;
            }

            rangeHolder.Value.Value = value;
            textBox.Text = value.TotalSeconds.ToString();
            textBlock.Text = textBox.Text;
        }

        /// <summary>
        /// Runs from the AllowTypeValue callback and from OnApplyTemplate; before the template is
        /// applied, textBlock is null and nothing happens.
        /// </summary>
        private void AssertAllowTypeValue()
        {
            if (textBlock == null)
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
        /// The same holder instance is kept and refilled through SetFrom, so the Updated
        /// subscriptions made in OnApplyTemplate still apply after a new SmartRangeTimeSpan is
        /// bound.
        /// </summary>
        private void AssertSmartRangeTimeSpan()
        {
            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeTimeSpanHolder();
            }
            rangeHolder.SetFrom(SmartRangeTimeSpan);

            Assert();
        }

        /// <summary>
        /// Does nothing until OnApplyTemplate has found the up button. Seconds are written in the
        /// current culture, so 1.5 s may show as "1,5"; the TextChanged handler then turns that
        /// into "1.5".
        /// </summary>
        private void Assert()
        {
            if (upButton == null)
            {
                return;
            }

            var value = rangeHolder.Value.Value;
            var secondsText = value.TotalSeconds.ToString();
            if (!updatingFromText)
            {
                smartDouble.Value = value.TotalSeconds;
                textBox.Text = secondsText;
            }

            textBlock.Text = secondsText;
        }

        private void OnRangeControlIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AssertIsEnabled();
        }

        /// <summary>
        /// Hides the step buttons, rather than disabling them, while the control is disabled.
        /// Called only after OnApplyTemplate has found them.
        /// </summary>
        private void AssertIsEnabled()
        {
            var vis = (IsEnabled) ? Visibility.Visible : Visibility.Collapsed;
            upButton.Visibility = vis;
            downButton.Visibility = vis;
        }

        private void AssertDisplayType()
        {
            Assert();
        }
    }
}
