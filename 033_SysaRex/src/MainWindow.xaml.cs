/*
 * Builds the program when the window starts. One timing helper is shared by the camera app model
 * and its view model, and the view model becomes the window's data context. Timing starts only
 * after both exist, and on closing it is stopped before the app and view model are shut down.
 */
using System.ComponentModel;
using System.Windows;

using Ixsalin.Core;
using Ixsalin.WPF;

using SysaRex.Model;
using SysaRex.VM;

namespace SysaRex
{
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        private ITimingHelperManager timing;
        private SysaRexApp app;
        private SysaRexVM vm;

        public MainWindow()
        {
            InitializeComponent();
            InitWPF.Init();

            timing = TimingHelperFactoryWPF.CreateWPF(100);
            app = new SysaRexApp(timing);
            vm = new SysaRexVM(timing, app);
            this.DataContext = vm;

            timing.Start();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            timing.Stop();
            app.Shutdown();
            vm.Shutdown();
            base.OnClosing(e);
        }
    }
}
