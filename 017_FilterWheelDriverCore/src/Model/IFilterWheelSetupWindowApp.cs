/*
 * What the setup dialog's view model and window need from the dialog model: app name and version
 * for display, the ASCOM flag, OK and Cancel actions, the result, the trace toggle and the device
 * manager.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace FilterWheelDriver.Core.Model
{
    public interface IFilterWheelSetupWindowApp : IStandardApp
    {
        #region Properties
        string AppName { get; }
        string Version { get; }
        ISmartHandler<bool> IsASCOM { get; }
        ISmartAction OK { get; }
        ISmartAction Cancel { get; }
        ISmartHandler<bool?> Result { get; }
        ISetableSmartHandler<bool> Trace { get; }
        IDeviceManagerFilterWheel FilterWheelManager { get; }
        #endregion

    }
}
