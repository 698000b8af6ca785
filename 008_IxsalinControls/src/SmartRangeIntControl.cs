/*
 * A templated spin control that shows and steps an integer range value. Setting SmartRangeInt
 * copies the range into an internal holder; the up and down buttons and the arrow keys call the
 * holder's forward and back commands, and the holder's Updated event runs Assert, which writes the
 * current number into both the text box and the read-only text block. Typed text goes the other
 * way, being filtered, parsed and written into the holder. Most steps do nothing until
 * OnApplyTemplate has found the template parts, and isUpdating keeps Assert's own text writes from
 * being parsed back.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Ixsalin.Core;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixsalin.Controls
{
    public class SmartRangeIntControl : Control
    {
        #region static members

        /// <summary>
        /// Smarts the range int property.
        /// </summary>
        public static readonly DependencyProperty SmartRangeIntProperty = DependencyProperty.RegisterAttached(
            "SmartRangeInt",
            typeof(ISmartRangeInt),
            typeof(SmartRangeIntControl),
            new FrameworkPropertyMetadata(null, OnSmartRangeIntChanged));

        /// <summary>
        /// Displays the type property.
        /// </summary>
        public static readonly DependencyProperty AllowTypeValueProperty = DependencyProperty.RegisterAttached(
            "AllowTypeValue",
            typeof(Boolean),
            typeof(SmartRangeIntControl),
            new FrameworkPropertyMetadata(true, OnAllowTypeValueChanged));

        /// <summary>
        /// Allows the keyboard control property.
        /// </summary>
        public static readonly DependencyProperty AllowKeyboardControlProperty = DependencyProperty.RegisterAttached(
            "AllowKeyboardControl",
            typeof(Boolean),
            typeof(SmartRangeIntControl),
            new PropertyMetadata(true));

        #endregion
        
        /// <summary>
        /// Holds the current value and the stepping commands; whichever runs first, OnApplyTemplate
        /// or the SmartRangeInt change callback, creates it, and both then share the one instance.
        /// </summary>
        SmartRangeIntHolder rangeHolder;

        private RepeatButton upButton;
        private RepeatButton downButton;
        private TextBox textBox;
        private TextBlock textBlock;
        /// <summary>
        /// True only while Assert writes the text, so OnTextBoxTextChanged ignores that echo
        /// instead of writing the same number back into the holder.
        /// </summary>
        private Boolean isUpdating;

        #region constructors
		/// <summary>
		/// Initializes static members of the <see cref="SmartRangeIntControl"/> class.
		/// </summary>
        static SmartRangeIntControl()
        {
            // Points the default style key at this type so the theme style supplies the template
            // with the named parts.
            SmartRangeIntControl.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SmartRangeIntControl),
                new FrameworkPropertyMetadata(typeof(SmartRangeIntControl)));
        }
        #endregion

        #region properties
		/// <summary>
		/// Gets or sets the smart range int.
		/// </summary>
		/// <value>The smart range int.</value>
        public ISmartRangeInt SmartRangeInt
        {
            get { return (ISmartRangeInt)GetValue(SmartRangeIntProperty); }
            set { SetValue(SmartRangeIntProperty, value); }
        }

		/// <summary>
		/// Gets or sets a value indicating whether [allow type value].
		/// </summary>
		/// <value><c>true</c> if [allow type value]; otherwise, <c>false</c>.</value>
        public Boolean AllowTypeValue
        {
            get { return (Boolean)GetValue(AllowTypeValueProperty); }
            set { SetValue(AllowTypeValueProperty, value); }
        }

		/// <summary>
		/// Gets or sets a value indicating whether [allow keyboard control].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [allow keyboard control]; otherwise, <c>false</c>.
		/// </value>
        public Boolean AllowKeyboardControl
        {
            get { return (Boolean)GetValue(AllowKeyboardControlProperty); }
            set { SetValue(AllowKeyboardControlProperty, value); }
        }
        
        #endregion

        #region property assertors
        /// <summary>
        /// The property is registered as attached and could be set on other element types; for
        /// those the cast gives null and nothing happens.
        /// </summary>
        private static void OnSmartRangeIntChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartRangeIntControl;
            if (control != null) {
                control.AssertSmartRangeInt();
            }
        }

        private static void OnAllowTypeValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as SmartRangeIntControl;
            if (control != null) {
                control.AssertAllowTypeValue();
            }
        }

        #endregion

        #region overrides
		/// <summary>
		/// Looks up the template parts and wires up the buttons, the text box and the keyboard handling.
		/// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            isUpdating = false;

            // The template must provide parts of these types named UpButton, DownButton and
            // TextBox; the results are used below without null checks.
            if (textBox != null) {
                textBox.PreviewTextInput -= new TextCompositionEventHandler(OnPreviewTextInput);
                textBox.TextChanged -= new TextChangedEventHandler(OnTextBoxTextChanged);
            }
            upButton = this.Template.FindName("UpButton", this) as RepeatButton;
            downButton = this.Template.FindName("DownButton", this) as RepeatButton;
            textBox = this.Template.FindName("TextBox", this) as TextBox;
            textBlock = this.Template.FindName("TextBlock", this) as TextBlock;
            // The holder may already exist if SmartRangeInt was set before the template was
            // applied, and reusing it keeps the range already copied in.
            if (rangeHolder == null) {
                rangeHolder = new SmartRangeIntHolder();
            }
            upButton.Command = new SimpleCommand(rangeHolder.GoForward, true);
            downButton.Command = new SimpleCommand(rangeHolder.GoBack, true);
            ((ISimpleUpdatable)rangeHolder.Value).Updated -= new SimpleHandler(Assert);
            ((ISimpleUpdatable)rangeHolder.Value).Updated += new SimpleHandler(Assert);

            textBox.PreviewTextInput += new TextCompositionEventHandler(OnPreviewTextInput);
            textBox.TextChanged+=new TextChangedEventHandler(OnTextBoxTextChanged);
            // KeyUp is a bubbling routed event, so keys released while the text box has focus also
            // reach OnKeyUp.
            this.KeyUp-=new KeyEventHandler(OnKeyUp);
            this.KeyUp+=new KeyEventHandler(OnKeyUp);
            this.IsEnabledChanged-=new DependencyPropertyChangedEventHandler(OnRangeControlIsEnabledChanged);
            this.IsEnabledChanged+=new DependencyPropertyChangedEventHandler(OnRangeControlIsEnabledChanged);

            // Runs after all parts are found and wired: the choice of text box or text block
            // first, then the displayed number, then the button visibility.
            AssertAllowTypeValue();
            Assert();
            AssertIsEnabled();
        }      
        #endregion

        #region event handlers
        /// <summary>
        /// Handles key release, so holding an arrow key steps once rather than repeating; keys
        /// other than the four arrows are ignored.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (!AllowKeyboardControl) {
                return;
            }
            switch (e.Key)
            {
                case Key.Left:
                case Key.Down:
                    {
                        rangeHolder.GoBack.Perform();
                        break;
                    }
                case Key.Right:
                case Key.Up:
                    {
                        rangeHolder.GoForward.Perform();
                        break;
                    }
            }
        }
        
        /// <summary>
        /// Input is let through if it parses as a double (digits), if it is a "." while the box has
        /// none yet, or if it starts with "-"; anything else is marked handled and never reaches
        /// the text box. For example, typing "7" passes, a second "." is blocked, and "a" is
        /// blocked.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double result;
            if (double.TryParse(e.Text, out result)) {
                return;
            }
            if (e.Text.EndsWith(".")) {
                if (!textBox.Text.Contains(".")) {
                    return;
                }
            }
            if (e.Text.StartsWith("-")) {
                return;
            }
            e.Handled = true;

        }
        
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (isUpdating) {
                return;
            }
            // An emptied box counts as "0", so clearing the field sets the value to 0.
            String text = string.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;
            // A lone "-" is the start of a negative number, so the value is left alone until
            // digits follow.
            if (text == "-") {
                return;
            }
            int parsed;
            // Text that passes the input filter but is not a whole number, such as "1.5", leaves
            // the value unchanged.
            if (!int.TryParse(text, out parsed)) {
                return;
            }
            rangeHolder.Value.Value = parsed;
        }

        /// <summary>
        /// An overload of the inherited SetValue by signature: it sets the holder first and then
        /// mirrors the number into both text elements, doing nothing before the template is
        /// applied.
        /// </summary>
        private void SetValue(int value)
        {
            if(textBox == null)
                return;

            rangeHolder.Value.Value = value;
            textBox.Text = value.ToString();
            textBlock.Text = textBox.Text;
        }

        #endregion

        #region assertors
        /// <summary>
        /// The text block is null until OnApplyTemplate runs, which calls this again once the parts
        /// exist.
        /// </summary>
        private void AssertAllowTypeValue()
        {
            if (textBlock == null)
                return;
            // With typing allowed, the editable box shows and the block is collapsed; otherwise
            // only the read-only block shows the number.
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

        private void AssertSmartRangeInt()
        {
            if (rangeHolder == null) {
                rangeHolder = new SmartRangeIntHolder();
            }
            ((BaseHolder)rangeHolder).SetFrom(this.SmartRangeInt);
            Assert();
        }

        private void Assert()
        {
            // A null upButton means the template has not been applied yet; OnApplyTemplate calls
            // this again afterwards.
            if (upButton == null)
                return;
            int value = rangeHolder.Value.Value;
            String stringValue = value.ToString();
            // The guard is raised around the text write because setting Text fires TextChanged;
            // for a value of 42, both elements show "42" and the holder is not written again.
            isUpdating = true;
            textBox.Text = stringValue;
            textBlock.Text = textBox.Text;
            isUpdating = false;
        }

        private void OnRangeControlIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AssertIsEnabled();
        }

        /// <summary>
        /// A disabled control collapses both step buttons instead of only greying them; this runs
        /// only after OnApplyTemplate has found the buttons.
        /// </summary>
        private void AssertIsEnabled()
        {
            Visibility visibility = this.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
            this.upButton.Visibility = visibility;
            this.downButton.Visibility = visibility;
        }

        private void AssertDisplayType()
        {
            Assert();
        }
        #endregion
    }
}
