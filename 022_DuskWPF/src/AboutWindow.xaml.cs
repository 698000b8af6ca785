/*
 * Shows the about page in a borderless, fixed-size tool window with a picture and hyperlinks that
 * open outside the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Dusk.Core;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Ixsalin.Core;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : IxsalinWindowWPF {
        public AboutWindow(Window owner, AboutWindowVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // The picture comes from the application's own resources through a pack URI, not from
            // a path on disk.
            AboutImage.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Ixsalin_filters_TheWall.jpg"));
            TitleBar.VM = vm;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            // Passing only the URL to Process.Start lets the shell open it with the default
            // handler; marking the event handled keeps the window from navigating itself.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
