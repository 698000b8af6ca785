/*
 * Model behind the setup dialog: it holds the OK/Cancel outcome, the trace toggle, the ASCOM flag
 * and a filter wheel device manager. OK and Cancel only write true or false into Result; the
 * window reacts to that change by closing itself. The Trace toggle starts from the trace logger's
 * current state and pushes every change back to it.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace FilterWheelDriver.Core.Model
{
    public class FilterWheelSetupWindowApp : StandardApp, IFilterWheelSetupWindowApp
    {
        #region Members
        private SmartHandler<bool?> result;
        #endregion

        #region Constructors
        public FilterWheelSetupWindowApp(string appName, ITimingHelper timing, IArtemisDLL dll, ITraceLogger traceLogger, bool isAscom) : base(appName, IxsalinApplicationType.None, timing, Company.None)
        {
            this.result = new SmartHandler<bool?>();
            this.OK = new SmartAction(() => { result.Value = true; }, null);
            this.Cancel = new SmartAction(() => { result.Value = false; }, null);
            this.Trace = new SmartHandler<bool>(traceLogger.Enabled.Value);
            this.IsASCOM = new SmartHandler<bool>(isAscom);
            // The device manager is registered as a child of this app and uses this app's
            // SettingsDir.
            this.FilterWheelManager = base.AddChild(new DeviceManagerFilterWheel(timing, this.SettingsDir, dll, true, true));
            // Keeps traceLogger.Enabled in step with the dialog's Trace toggle.
            base.AddListen(this.Trace, v => { traceLogger.Enabled.Value = v; }, false);
        }
        #endregion

        #region Properties
        public ISmartHandler<bool> IsASCOM { get; private set; }
        public ISmartAction OK { get; private set; }
        public ISmartAction Cancel { get; private set; }
        public ISmartHandler<bool?> Result
        {
            get { return result; }
        }

        public ISetableSmartHandler<bool> Trace { get; private set; }
        public IDeviceManagerFilterWheel FilterWheelManager { get; private set; }
        #endregion
    }
}
