/*
 * Builds the camera control window, a borderless, fixed-size tool window bound to its view model,
 * with bordered info panels, tab pictures and an info grid that the user can show or hide. The
 * constructor does all setup in one order: binding, hiding, styling, building the XAML tree, and
 * then wiring the elements that only exist once InitializeComponent has run. Afterwards only the
 * info button's click handler changes anything in the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;
using Dusk.WPF.Views;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for CameraWindow.xaml
    /// </summary>
    public partial class CameraWindow : IxsalinWindowWPF {
        CameraWindowVM vm;
        private ImageBrush focusTabUp;
        private ImageBrush focusTabDown;

        // Tab Images
        BitmapImage setupUp;
        /// <summary>
        /// Each tab has an up and a down picture, and all of them are loaded once in the
        /// constructor.
        /// </summary>
        BitmapImage setupDown;
        BitmapImage mainUp;
        BitmapImage mainDown;
        BitmapImage guideUp;
        BitmapImage guideDown;
        BitmapImage focusUp;
        BitmapImage focusDown;
        BitmapImage sequencerUp;
        BitmapImage sequencerDown;

        public CameraWindow(Window owner, CameraWindowVM vm, string title, string settingsDir) : 
            base(owner, vm, title, settingsDir) {
            this.vm = vm;
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            TitleBar.VM = vm;
            // Manual placement keeps WPF from centering the window, so its Left and Top values
            // decide where it appears.
            WindowStartupLocation = WindowStartupLocation.Manual;

            // Stack panel border adorners
            AdornerLayer.GetAdornerLayer(MainInfoStack).Add(new BorderAdorner(MainInfoStack, Colors.Gray, 1.5));
            // Each adorner draws a gray border 1.5 wide over its stack panel; both panels exist
            // only after InitializeComponent, so these lines must follow it.
            AdornerLayer.GetAdornerLayer(GuideInfoStack).Add(new BorderAdorner(GuideInfoStack, Colors.Gray, 1.5));
        
            // Load up pics for tabs
            mainDown = new BitmapImage(new Uri("pack://application:,,,/Resources/setup_up.png", UriKind.RelativeOrAbsolute));
            // Pack URIs address pictures in the application's own resources rather than files
            // beside the executable.
            mainUp = new BitmapImage(new Uri("pack://application:,,,/Resources/setup_down.png", UriKind.RelativeOrAbsolute));
            guideDown = new BitmapImage(new Uri("pack://application:,,,/Resources/guide_up.png", UriKind.RelativeOrAbsolute));
            guideUp = new BitmapImage(new Uri("pack://application:,,,/Resources/guide_down.png", UriKind.RelativeOrAbsolute));
            focusDown = new BitmapImage(new Uri("pack://application:,,,/Resources/focus_up.png", UriKind.RelativeOrAbsolute));
            focusUp = new BitmapImage(new Uri("pack://application:,,,/Resources/focus_down.png", UriKind.RelativeOrAbsolute));
            sequencerDown = new BitmapImage(new Uri("pack://application:,,,/Resources/seq_up.png", UriKind.RelativeOrAbsolute));
            sequencerUp = new BitmapImage(new Uri("pack://application:,,,/Resources/seq_down.png", UriKind.RelativeOrAbsolute));
            setupDown = new BitmapImage(new Uri("pack://application:,,,/Resources/settings_up.png", UriKind.RelativeOrAbsolute));
            setupUp = new BitmapImage(new Uri("pack://application:,,,/Resources/settings_down.png", UriKind.RelativeOrAbsolute));

            // Load additional focus tab up & down pictures
            focusTabUp = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/plain_no_down.png")));
            // Wrapping the pictures in ImageBrush lets them serve as a brush, such as a
            // Background, instead of as an Image source.
            focusTabDown = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/plain_no_up.png")));
        }

        private void FocusTab_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        private void CamTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        /// <summary>
        /// Only Collapsed switches to Visible; any other state, Hidden included, becomes Collapsed,
        /// so a grid that starts Hidden appears only on the second click. Collapsed also frees the
        /// grid's layout space, which Hidden would keep.
        /// </summary>
        private void Info_Button_Click(object sender, RoutedEventArgs e) {
            if(InfoGrid.Visibility == Visibility.Collapsed) {
                InfoGrid.Visibility = Visibility.Visible;
            } else {
                InfoGrid.Visibility = Visibility.Collapsed;
            }
        }
    }
}
