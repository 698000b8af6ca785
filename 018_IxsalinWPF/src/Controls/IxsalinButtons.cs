/*
 * Buttons driven by the program's smart actions and toggles: the repeat button performs its
 * action on each repeat and is enabled while the action can be performed; the toggle shows the
 * toggle's state and flips it through the toggle's own action. AutoGreyImage fades when disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    public class IxsalinButton : Button
    {
    }

    public class IxsalinRepeatButton : RepeatButton
    {
        public static readonly DependencyProperty ActionProperty = DependencyProperty.Register("Action", typeof(ISmartAction), typeof(IxsalinRepeatButton), new PropertyMetadata(OnActionChanged));
        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(IxsalinRepeatButton), new PropertyMetadata(OnButtonStyleChanged));

        public ISmartAction Action
        {
            get { return (ISmartAction)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        private static void OnActionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var button = (IxsalinRepeatButton)obj;
            var old = args.OldValue as ISmartAction;
            if (old != null)
                old.CanPerform.Updated -= button.AssertEnabled;
            if (button.Action != null)
                button.Action.CanPerform.Updated += button.AssertEnabled;
            button.AssertEnabled();
        }

        private static void OnButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var button = (IxsalinRepeatButton)obj;
            if (button.ButtonStyle != null)
                button.Style = button.ButtonStyle;
        }

        private void AssertEnabled()
        {
            Dispatcher.Invoke(() => IsEnabled = Action == null || Action.CanPerform.Value);
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (Action != null)
                Action.Perform();
        }
    }

    public class IxsalinToggle : ToggleButton
    {
        public static readonly DependencyProperty ToggleProperty = DependencyProperty.Register("Toggle", typeof(ISmartToggle), typeof(IxsalinToggle), new PropertyMetadata(OnToggleChanged));

        public ISmartToggle Toggle
        {
            get { return (ISmartToggle)GetValue(ToggleProperty); }
            set { SetValue(ToggleProperty, value); }
        }

        private static void OnToggleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var toggle = (IxsalinToggle)obj;
            var old = args.OldValue as ISmartToggle;
            if (old != null)
                old.IsOn.Updated -= toggle.AssertIsOn;
            if (toggle.Toggle != null)
                toggle.Toggle.IsOn.Updated += toggle.AssertIsOn;
            toggle.AssertIsOn();
        }

        private void AssertIsOn()
        {
            Dispatcher.Invoke(() => IsChecked = Toggle != null && Toggle.IsOn.Value);
        }

        protected override void OnToggle()
        {
            if (Toggle != null)
                Toggle.Toggle.Perform();
            AssertIsOn();
        }
    }

    public class AutoGreyImage : System.Windows.Controls.Image
    {
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsEnabledProperty)
                Opacity = IsEnabled ? 1.0 : 0.5;
        }
    }

    public enum SmartRangeDoubleControlValueDisplayType
    {
        Raw, Int, OneDP, TwoDP, ThreeDP
    }
}

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Shows an element while the bound flag is true and collapses it otherwise.
    /// </summary>
    public class VisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }
    }
}
