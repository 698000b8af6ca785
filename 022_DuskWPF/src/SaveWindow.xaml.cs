/*
 * Hosts the save-settings view model in a borderless, fixed-size tool window that starts hidden.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for SaveWindow.xaml
    /// </summary>
    public partial class SaveWindow : IxsalinWindowWPF {
        public SaveWindow(Window owner, SaveWindowVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            InitializeComponent();
            // Comes after InitializeComponent, since that is where the named TitleBar element is
            // created.
            TitleBar.VM = vm;
        }
    }
}
