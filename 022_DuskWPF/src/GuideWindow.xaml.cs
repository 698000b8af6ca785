/*
 * Hosts the guide view model in a borderless tool window with a fixed size, hidden at first.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.WPF;
using Ixsalin.Core.VM;
using Dusk.Core.VM;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for GuideWindow.xaml
    /// </summary>
    public partial class GuideWindow : IxsalinWindowWPF {
        public GuideWindow(Window owner, GuideVM vm, string title, string settingsDir) :
            base(owner, vm, title, settingsDir) {
            DataContext = vm;
            Hide();
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.None;
            InitializeComponent();
            // TitleBar is built by InitializeComponent, so it can only receive the view model
            // after that.
            TitleBar.VM = vm;
        }
    }
}
