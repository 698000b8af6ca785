/*
 * Hosts the advanced-settings view model in a borderless tool window that cannot be resized and
 * starts hidden.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for AdvancedWindow.xaml
    /// </summary>
    public partial class AdvancedWindow : IxsalinWindowWPF {
        public AdvancedWindow(Window owner, AdvancedWindowVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // Must follow InitializeComponent, since the TitleBar element does not exist before
            // that call.
            TitleBar.VM = vm;
        }
    }
}
