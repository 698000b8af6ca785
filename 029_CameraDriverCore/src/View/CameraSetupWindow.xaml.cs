/*
 * Hosts the camera setup dialog. The timer, app model and view model are built in the constructor,
 * the view model becomes the DataContext, and the timer starts last. When the app's result
 * updates, the dialog result is set and the window closes. On closing, the timer stops and the
 * view model shuts down; the app itself shuts down only when the dialog result is true.
 */
using System.Windows;
using Ixsalin.Core;
using Ixsalin.WPF;
using CameraDriver.Core.Model;
using CameraDriver.Core.VM;
using System.ComponentModel;
using ASCOM.Utilities;

namespace CameraDriver.Core.View
{
    /// <summary>
    /// Interaction logic for CameraSetupWindow.xaml
    /// </summary>
    public partial class CameraSetupWindow : Window
    {
        private ITimingHelperManager timing;
        private CameraSetupWindowApp app;
        private CameraSetupWindowVM vm;

        public CameraSetupWindow(string appName, IArtemisDLL dll, TraceLogger traceLogger, bool canChooseCamera, bool showCameraSettings)
        {
            InitializeComponent();

            InitWPF.Init();

            // Created first because both the app and the view model take it.
            timing = TimingHelperFactoryWPF.CreateWPF(100);
            app = new CameraSetupWindowApp(appName, timing, dll, traceLogger, canChooseCamera, showCameraSettings);
            vm = new CameraSetupWindowVM(timing, app);
            // Subscribed before the timer starts, so no result update is missed.
            app.Result.Updated += OnResultUpdated;
            this.DataContext = vm;

            timing.Start();
        }

        private void OnResultUpdated()
        {
            // Setting DialogResult followed by Close leads into OnClosing, which reads that value.
            DialogResult = app.Result.Value;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            timing.Stop();
            if(DialogResult == true)
            {
                // if we are not successful in selecting the camera, stay alive as we can try another camera.
                app.Shutdown();
            }
            vm.Shutdown();
            base.OnClosing(e);
        }

        public ICameraSetupWindowApp App
        {
            get { return app; }
        }
    }
}
