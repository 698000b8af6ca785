/*
 * Hosts the guide-pulse view model in a borderless, non-resizable tool window that starts out
 * hidden.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for GuidePulseWindow.xaml
    /// </summary>
    public partial class GuidePulseWindow : IxsalinWindowWPF {
        public GuidePulseWindow(Window owner, GuidePulseVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // Set after InitializeComponent, because that call is what creates the named TitleBar
            // element.
            TitleBar.VM = vm;
        }
    }
}
