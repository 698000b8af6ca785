/*
 * Custom control that shows a camera connection state as a coloured circle with optional text. Its
 * Status and Info dependency properties push their changes into the template parts named Circle
 * and InfoTB, which OnApplyTemplate looks up. Changes made before the template exists still show
 * up, because OnApplyTemplate runs both updates after the lookup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using Ixsalin.Image;

namespace Infinity.View
{
    public class ConnectionStatusIndicatorView : Control
    {
        /// <summary>
        /// Defaults to NotConnected, so an unbound indicator starts dark red.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.RegisterAttached("Status",
              typeof(CameraStatus), typeof(ConnectionStatusIndicatorView), new FrameworkPropertyMetadata(CameraStatus.NotConnected, OnStatusChanged));

        public static readonly DependencyProperty InfoProperty = DependencyProperty.RegisterAttached("Info",
            typeof(string), typeof(ConnectionStatusIndicatorView), new FrameworkPropertyMetadata(string.Empty, OnInfoChanged));

        private Ellipse circle;
        private TextBlock info;

        public CameraStatus Status
        {
            get { return (CameraStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public string Info
        { 
            get { return (string)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        private static void OnStatusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ConnectionStatusIndicatorView view = obj as ConnectionStatusIndicatorView;
            if (view != null)
            {
                view.Assert();
            }
        }

        private static void OnInfoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ConnectionStatusIndicatorView view = obj as ConnectionStatusIndicatorView;
            if (view != null)
            {
                view.AssertInfo();
            }
        }

        /// <summary>
        /// Points the default style key at this type, so the control's look comes from a theme
        /// style keyed by this type.
        /// </summary>
        static ConnectionStatusIndicatorView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionStatusIndicatorView), new FrameworkPropertyMetadata(typeof(ConnectionStatusIndicatorView)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            circle = Template.FindName("Circle", this) as Ellipse;
            info = Template.FindName("InfoTB", this) as TextBlock;
            Assert();
            AssertInfo();
        }

        public void Assert()
        {
            // Returns early until the template has supplied the Circle part, or for good if the
            // template has no Ellipse by that name.
            if (circle == null)
                return;
            switch (Status)
            {
                // All failure and disconnected states share dark red and Connecting shows
                // chocolate; any other status falls through to dark green.
                case CameraStatus.NotConnected:
                case CameraStatus.ConnectFailed:
                case CameraStatus.Failed:
                    circle.Fill = Brushes.DarkRed; 
                    break;
                case CameraStatus.Connecting:
                    circle.Fill = Brushes.Chocolate; 
                    break;
                default:
                    circle.Fill = Brushes.DarkGreen; 
                    break;
            }
        }

        public void AssertInfo()
        {
            // Same guard as in Assert, applied to the InfoTB TextBlock part.
            if (info == null)
                return;
            info.Text = Info;
        }
    }
}
