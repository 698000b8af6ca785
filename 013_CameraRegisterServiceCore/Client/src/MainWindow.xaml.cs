/*
 * Starts the registration client on a WPF timing helper: it connects to the registration service of
 * this machine (port 1721) and shows it through its view model. Finish closes the window, and
 * closing stops the timing and the view model.
 */
using System;
using System.Windows;
using CameraRegisterService.Core.Client;
using Ixsalin.Core;
using Ixsalin.WPF;

namespace CameraRegisterClient
{
    public partial class MainWindow : Window
    {
        private ITimingHelperManager timing;
        private CameraRegisterClientVM vm;

        public MainWindow()
        {
            InitializeComponent();

            timing = TimingHelperFactoryWPF.CreateWPF(100);
            vm = new CameraRegisterClientVM(new CameraRegisterClientApp(timing, Close));
            DataContext = vm;
            timing.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            timing.Stop();
            vm.Shutdown();
            base.OnClosed(e);
        }
    }
}
