/*
 * Code-behind for the setup dialog. It builds its own timing helper, dialog model and view model,
 * binds the view model, and closes itself once the model's Result is set by OK or Cancel. On
 * closing it stops timing and shuts down the view model, and it shuts down the model only when the
 * dialog was accepted or is not in ASCOM mode.
 */
using System.ComponentModel;
using System.Windows;
using Ixsalin.Core;
using Ixsalin.WPF;
using FilterWheelDriver.Core.Model;
using FilterWheelDriver.Core.VM;

namespace FilterWheelDriver.Core.View
{
    public partial class FilterWheelSetupWindow : Window
    {
        #region Members
        private ITimingHelperManager timing;
        private bool isASCOM;
        private FilterWheelSetupWindowApp app;
        private FilterWheelSetupWindowVM vm;
        #endregion

        #region Constructors
        public FilterWheelSetupWindow(string appName, IArtemisDLL dll, ITraceLogger traceLogger, bool isASCOM)
        {
            InitializeComponent();
            InitWPF.Init();
            this.timing = TimingHelperFactoryWPF.CreateWPF(100);
            this.app = new FilterWheelSetupWindowApp(appName, timing, dll, traceLogger, isASCOM);
            this.vm = new FilterWheelSetupWindowVM(this.timing, this.app);
            // OK and Cancel reach the window only through this event.
            app.Result.Updated += OnResultUpdated;
            this.DataContext = vm;
            this.isASCOM = isASCOM;
            // Started last, once the model, the view model and the DataContext exist.
            this.timing.Start();
        }
        #endregion

        #region Private event on
        private void OnResultUpdated()
        {
            this.DialogResult = app.Result.Value;
            this.Close();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            this.timing.Stop();
            // An ASCOM dialog closed without acceptance leaves the model running; every other
            // close shuts it down.
            if (DialogResult == true || this.isASCOM == false)
            {
                app.Shutdown();
            }
            vm.Shutdown();
            base.OnClosing(e);
        }
        #endregion

        #region Properties
        public IFilterWheelSetupWindowApp App
        {
            get { return app; }
        }
        #endregion
    }
}
