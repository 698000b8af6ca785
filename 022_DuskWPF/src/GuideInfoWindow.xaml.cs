/*
 * Hosts the guide-info view model in a borderless, fixed-size tool window that begins hidden.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for GuideInfoWindow.xaml
    /// </summary>
    public partial class GuideInfoWindow : IxsalinWindowWPF {
        public GuideInfoWindow(Window owner, GuideInfoVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // The TitleBar element only exists once InitializeComponent has run, so the view model
            // is passed to it here.
            TitleBar.VM = vm;
        }
    }
}
