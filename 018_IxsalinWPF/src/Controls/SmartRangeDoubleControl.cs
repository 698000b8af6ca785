/*
 * Edits a double held in a SmartRangeDoubleHolder through a templated text box, a text block and
 * two repeat buttons. Typed text is parsed into the holder's value, and the buttons and arrow keys
 * run its GoForward and GoBack actions. Each Updated from the value runs Assert, which formats it
 * by DisplayType into both text controls. The isUpdating flag marks those writes so the
 * text-changed handler does not parse formatted text back in. Nothing is wired until
 * OnApplyTemplate, and property changes made earlier are replayed there.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixsalin.Core;
using System.Windows.Data;

namespace Ixsalin.WPF.Controls
{
    public class SmartRangeDoubleControl : Control
    {
        /// <summary>
        /// Setting SmartRangeDouble passes it to the holder's SetFrom and redisplays the value.
        /// </summary>
        public static readonly DependencyProperty SmartRangeDoubleProperty =
            DependencyProperty.RegisterAttached("SmartRangeDouble", typeof (ISmartRangeDouble),
                                                typeof (SmartRangeDoubleControl),
                                                new FrameworkPropertyMetadata(null, OnSmartRangeDoubleChanged));
       
        /// <summary>
        /// When true the editable text box is shown; when false only the text block is.
        /// </summary>
        public static readonly DependencyProperty AllowTypeValueProperty =
            DependencyProperty.RegisterAttached("AllowTypeValue", typeof (bool),typeof (SmartRangeDoubleControl), new FrameworkPropertyMetadata(true, OnAllowTypeValueChanged));

        /// <summary>
        /// Read on each KeyUp, so it can be switched at any time without reapplying the template.
        /// </summary>
        public static readonly DependencyProperty AllowKeyboardControlProperty =
            DependencyProperty.RegisterAttached("AllowKeyboardControl", typeof (bool), typeof (SmartRangeDoubleControl), new PropertyMetadata(true));


        public static readonly DependencyProperty LeftArrowButtonStyleProperty = DependencyProperty.RegisterAttached("LeftArrowButtonStyle", typeof (Style), typeof (SmartRangeDoubleControl), new PropertyMetadata(OnLeftArrowButtonStyleChanged));
        public static readonly DependencyProperty RightArrowButtonStyleProperty = DependencyProperty.RegisterAttached("RightArrowButtonStyle", typeof (Style), typeof (SmartRangeDoubleControl), new PropertyMetadata(OnRightArrowButtonStyleChanged));

        /// <summary>
        /// Raw is the default, so values print with double.ToString until another display type is
        /// chosen.
        /// </summary>
        public static readonly DependencyProperty DisplayTypeProperty = DependencyProperty.RegisterAttached("DisplayType", typeof (SmartRangeDoubleControlValueDisplayType), typeof (SmartRangeDoubleControl), new FrameworkPropertyMetadata(SmartRangeDoubleControlValueDisplayType.Raw, OnDisplayTypeChanged));


        #region Private Variables
        /// <summary>
        /// Created once and kept across template applications, either in OnApplyTemplate or earlier
        /// by AssertSmartRangeDouble.
        /// </summary>
        private SmartRangeDoubleHolder rangeHolder;
        /// <summary>
        /// Recreated on every template application and used only as the text box DataContext for
        /// the Value binding.
        /// </summary>
        private SmartHandler<double> smartDouble;

        private IxsalinRepeatButton upButton;
        private IxsalinRepeatButton downButton;
        private TextBox textBox;
        private TextBlock textBlock;

        /// <summary>
        /// True while Assert writes formatted text, so OnTextBoxTextChanged ignores that change, and
        /// while typed text is stored, so Assert leaves the text box as typed.
        /// </summary>
        private bool isUpdating;
        #endregion

        #region Properties

        public ISmartRangeDouble SmartRangeDouble
        {
            get
            {
                return (ISmartRangeDouble)GetValue(SmartRangeDoubleProperty);
            }
            set
            {
                SetValue(SmartRangeDoubleProperty, value);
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

        public SmartRangeDoubleControlValueDisplayType DisplayType
        {
            get { return (SmartRangeDoubleControlValueDisplayType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }
        #endregion

        #region OnChange Methods
        private static void OnSmartRangeDoubleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SmartRangeDoubleControl;
            if (ctrl != null)
            {
                ctrl.AssertSmartRangeDouble();
            }
        }

        private static void OnAllowTypeValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SmartRangeDoubleControl;
            if (ctrl != null)
            {
                ctrl.AssertAllowTypeValue();
            }
        }

        private static void OnLeftArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SmartRangeDoubleControl;
            if(ctrl != null)
            {
                ctrl.SetLeftArrowButtonStyle(ctrl.LeftArrowButtonStyle);
            }
        }

        private static void OnRightArrowButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SmartRangeDoubleControl;
            if(ctrl != null)
            {
                ctrl.SetRightArrowButtonStyle(ctrl.RightArrowButtonStyle);
            }
        }

        private static void OnDisplayTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SmartRangeDoubleControl;
            if(ctrl != null)
            {
                ctrl.AssertDisplayType();
            }
        }
        #endregion

        static SmartRangeDoubleControl()
        {
            // FrameworkElement OverrideMetadata applies the WPF generic resource - important!!
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SmartRangeDoubleControl), new FrameworkPropertyMetadata(typeof(SmartRangeDoubleControl)));
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            isUpdating = false;


            // grab the template controls
            upButton = Template.FindName("UpButton", this) as IxsalinRepeatButton;
            // Parts are found by name in the template.
            downButton = Template.FindName("DownButton", this) as IxsalinRepeatButton;
            textBox = Template.FindName("TextBox", this) as TextBox;
            textBlock = Template.FindName("TextBlock", this) as TextBlock;

            // if sets arent initialised do it
            if (rangeHolder == null)
            {
                // This keeps a holder that AssertSmartRangeDouble may already have filled before
                // the template existed.
                rangeHolder = new SmartRangeDoubleHolder();
            }
            smartDouble = new SmartHandler<double>(1);

            // assign the values
            // create the binding
            var b = new Binding("Value");
            // A two-way binding to Value with the PropertyChanged trigger validates every
            // keystroke against rangeHolder through SmartRangeDoubleValidation.
            b.Mode = BindingMode.TwoWay;
            b.ValidationRules.Add(new SmartRangeDoubleValidation(rangeHolder));
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;


            textBox.SetBinding(TextBox.TextProperty, b);
            textBox.DataContext = smartDouble;

            // The buttons and the arrow keys share the same GoForward and GoBack actions, so both
            // step the value the same way.
            upButton.Action = rangeHolder.GoForward;
            upButton.ButtonStyle = this.RightArrowButtonStyle;
            downButton.Action = rangeHolder.GoBack;
            downButton.ButtonStyle = this.LeftArrowButtonStyle;

            // Every change to the holder's value, whether from typing or stepping, reformats the
            // display through Assert.
            rangeHolder.Value.Updated -= Assert;
            rangeHolder.Value.Updated += Assert;

            textBox.TextChanged += OnTextBoxTextChanged;
            this.KeyUp -= OnKeyUp;
            this.KeyUp += OnKeyUp;
            this.IsEnabledChanged -= OnRangeControlIsEnabledChanged;
            this.IsEnabledChanged += OnRangeControlIsEnabledChanged;

            // Applies the current visibility, text and button state now, since changes made before
            // the template found no parts.
            AssertAllowTypeValue();
            Assert();
            AssertIsEnabled();
        }

        /// <summary>
        /// KeyUp bubbles, so arrow keys released inside the text box also step the value. Right and
        /// Up go forward, Left and Down go back, and other keys are ignored.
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
        /// Empty text counts as "0" and unparsable text as 0, so clearing the box sets the value to
        /// 0, and "abc" also gives 0. A lone "-" is skipped so a negative number can be typed
        /// without the value dropping to 0 first.
        /// </summary>
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (isUpdating)
            {
                return;
            }

            String text = String.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;

            if (text == "-")
            {
                return;
            }

            double value;
            if (!double.TryParse(text, out value))
            {
                value = 0;
            }

            isUpdating = true;
            rangeHolder.Value.Value = value;
            isUpdating = false;
        }

        private void SetValue(int value)
        {
            if (textBox == null)
            {
                return;
            }

            rangeHolder.Value.Value = value;
            textBox.Text = value.ToString();
            textBlock.Text = textBox.Text;
        }

        /// <summary>
        /// A null textBlock means the template is not applied yet; textBox comes from the same
        /// template.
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
        /// A holder is made here if the template has not created one yet, so a value set early is
        /// kept for OnApplyTemplate.
        /// </summary>
        private void AssertSmartRangeDouble()
        {
            if (rangeHolder == null)
            {
                rangeHolder = new SmartRangeDoubleHolder();
            }
            rangeHolder.SetFrom(SmartRangeDouble);
            Assert();
        }

        /// <summary>
        /// Does nothing before the template is applied, while upButton is null. Otherwise Raw
        /// prints double.ToString and Int prints Equation.ClosestInt of the value.
        /// </summary>
        private void Assert()
        {
            if (upButton == null)
            {
                return;
            }

            // assert the new value to line up correctly with the int/range
            double newValue = rangeHolder.Value.Value;
            String str = newValue.ToString();
            switch (DisplayType)
            {
                case SmartRangeDoubleControlValueDisplayType.Raw:
                    str = newValue.ToString();
                    break;

                case SmartRangeDoubleControlValueDisplayType.Int:
                    str = Equation.ClosestInt(newValue).ToString();
                    break;
                
                // For OneDP, 2.5 becomes 10F * 2.5 = 25, is passed through Equation.ClosestInt,
                // and .1 times the result is printed with f1. That format fixes one decimal, so
                // any binary error from multiplying by .1 never shows. TwoDP and ThreeDP do the
                // same with 100 and 1000.
                case SmartRangeDoubleControlValueDisplayType.OneDP:
                    str = String.Format("{0:f1}", .1 * Equation.ClosestInt(10F * newValue));
                    break;

                case SmartRangeDoubleControlValueDisplayType.TwoDP:
                    str = String.Format("{0:f2}", .01 * Equation.ClosestInt(100F * newValue));
                    break;

                case SmartRangeDoubleControlValueDisplayType.ThreeDP:
                    str = String.Format("{0:f3}", .001 * Equation.ClosestInt(1000F * newValue));
                    break;
            }

            // Without this flag the write below would raise TextChanged, parse the rounded text
            // into the holder and fire Updated again, replacing the stored value with its
            // displayed form.
            bool typing = isUpdating;
            isUpdating = true;

            if (!typing)
            {
                textBox.Text = str;
            }
            textBlock.Text = str;

            isUpdating = false;
        }

        private void OnRangeControlIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AssertIsEnabled();
        }

        /// <summary>
        /// Disabling the control collapses both arrow buttons. This runs only from OnApplyTemplate
        /// and from the IsEnabledChanged handler wired there, after the buttons are found.
        /// </summary>
        private void AssertIsEnabled()
        {
            var vis = IsEnabled ? Visibility.Visible : Visibility.Collapsed;
            upButton.Visibility = vis;
            downButton.Visibility = vis;
        }

        /// <summary>
        /// A new DisplayType only changes formatting, so redrawing the current value is enough.
        /// </summary>
        private void AssertDisplayType()
        {
            Assert();
        }

        /// <summary>
        /// Before the template exists the style is only stored; OnApplyTemplate later copies
        /// LeftArrowButtonStyle to the down button and RightArrowButtonStyle to the up button.
        /// </summary>
        private void SetLeftArrowButtonStyle(Style style)
        {
            if(downButton != null)
            {
                downButton.ButtonStyle = style;
            }
        }

        private void SetRightArrowButtonStyle(Style style)
        {
            if(upButton != null)
            {
                upButton.ButtonStyle = style;
            }
        }
    }
}
