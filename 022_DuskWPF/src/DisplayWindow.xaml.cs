/*
 * Hosts the display view model in a borderless, fixed-size tool window that stays hidden until
 * shown.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for DisplayWindow.xaml
    /// </summary>
    public partial class DisplayWindow : IxsalinWindowWPF {
        public DisplayWindow(Window owner, DisplayWindowVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // InitializeComponent creates the TitleBar element, so the view model can only be
            // given to it after that call.
            TitleBar.VM = vm;
        }
    }
}
