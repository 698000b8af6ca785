/*
 * Hosts the hidden-settings view model in a borderless, fixed-size tool window that stays hidden
 * until shown.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for HiddenWindow.xaml
    /// </summary>
    public partial class HiddenWindow : IxsalinWindowWPF {
        public HiddenWindow(Window owner, DuskHiddenSettingsVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // TitleBar is a named element created by InitializeComponent, so its view model can
            // only be handed over after that call.
            TitleBar.VM = vm;
        }
    }
}
