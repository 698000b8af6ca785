/*
 * Lets the user pick a filter wheel in a dialog and then connects to it. Choose shows
 * FilterWheelSetupWindow on its own STA thread and blocks until the dialog closes, keeping the
 * chosen device's name and serial; Connect then searches the hardware for a device with exactly
 * that name and serial, and Disconnect releases it. FilterWheel starts as the shared empty wheel
 * and is set back to it on a failed search and on disconnect.
 */
using System;
using System.Threading;
using Ixsalin.Core;
using Ixsalin.Image;
using FilterWheelDriver.Core.Model;
using FilterWheelDriver.Core.View;

namespace FilterWheelDriver.Core.Model
{
    public class FilterWheelChooser
    {
        #region Members
        private string appName;
        private IArtemisDLL dll;
        private ITraceLogger traceLogger;
        /// <summary>
        /// Signalled by the dialog thread when it finishes, releasing the caller blocked in Choose.
        /// </summary>
        private AutoResetEvent are;
        /// <summary>
        /// Written by the dialog thread and read by Choose only after the event has been signalled.
        /// </summary>
        private bool? result;
        private string filterWheelDir;
        #endregion

        #region Constructors
        public FilterWheelChooser(string appName, IArtemisDLL dll, ITraceLogger traceLogger)
        {
            this.filterWheelDir = Tools.GetDataDir("IxsalinFilterWheel",false);
            this.appName = appName;
            this.dll = dll;
            this.traceLogger = traceLogger;
            this.FilterWheelName = String.Empty;
            this.FilterWheelSerial = String.Empty;
            this.FilterWheel = ASCOMFilterWheelEmpty.App;
            this.are = new AutoResetEvent(false);
            this.result = null;
        }
        #endregion

        #region Public methods
        // Chooser
        public bool? Choose()
        {
            this.result = null;
            Thread thread = new Thread(Thread_Main);
            // WPF windows need a single-threaded apartment thread, so the dialog gets its own
            // thread instead of running on the caller's.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks the caller until Thread_Main calls Set, so result, name and serial are final
            // when read.
            are.WaitOne();
            return result;
        }

        private void Thread_Main()
        {
            var window = new FilterWheelSetupWindow(appName, dll, traceLogger, true);
            // Captured before ShowDialog so the selection can still be read once the window has
            // closed.
            IDeviceManagerFilterWheel filterWheelManager = window.App.FilterWheelManager;
            this.result = window.ShowDialog();
            // Only OK (true) records a device; false or null clears name and serial.
            if (this.result == true)
            {
                IDevice device = filterWheelManager.SelectedDevice.Value;
                this.FilterWheelName = device.Name;
                this.FilterWheelSerial = device.Serial;
            }
            else
            {                
                this.FilterWheelName = String.Empty;
                this.FilterWheelSerial = String.Empty;
            }
            // Must run on every path, otherwise Choose waits forever.
            are.Set();
        }
        // Driver
        public bool Connect()
        {
            // For example "EFW2" selects the external search; "None" would select the camera
            // search, but the check below returns first.
            bool isInternalFW = IsInternalFW(this.FilterWheelName);
            if (this.FilterWheelName == "None")
            {
                return false;
            }
            if (isInternalFW)
            {
                // Camera ids are scanned from 0 upward until DevicePresent is false; the && chain
                // reads the name only for cameras with a wheel and the serial only once the name
                // matches.
                for (int id = 0; dll.DevicePresent(id); id++)
                {
                    string name;
                    string serial;
                    if (dll.DeviceIsCamera(id) && dll.DeviceHasFilterWheel(id) && dll.DeviceName(id, out name) && name == FilterWheelName && dll.DeviceSerial(id, out serial) && serial == FilterWheelSerial)
                    {
                        var handle = dll.Connect(id);                
                        this.FilterWheel = new ASCOMFilterWheelInternal(name, serial, handle, dll);
                        return true;
                    }
                }
            }
            else
            {
                // Starts at -1 because the loop increments before its first test, so the first id
                // probed is 0.
                int id = -1;
                do
                {
                    id++;
                    if (dll.EFWIsPresent(id) == false)
                    {
                        break;
                    }
                    // Each present external wheel is connected just to read its details and is
                    // disconnected again on any mismatch, so only the matching handle stays open.
                    IntPtr handle = dll.EFWConnect(id);
                    if (dll.EFWGetDetails(handle, out ArtemisDLL.NET.ArtemisExternalFilterWheelType type, out string serial) == false)
                    {
                        dll.EFWDisconnect(handle);
                        continue;
                    }
                    // The wheel type is turned into the same display name the device manager uses,
                    // so it can be compared with FilterWheelName.
                    string name = DeviceManagerFilterWheel.GetFilterWheelName(type);
                    if (name != FilterWheelName)
                    {
                        dll.EFWDisconnect(handle);
                        continue;
                    }
                    if (serial != FilterWheelSerial)
                    {
                        dll.EFWDisconnect(handle);
                        continue;
                    }
                    this.FilterWheel = new ASCOMFilterWheelExternal(name,serial, handle, dll);
                    return true;
                }
                while (true);
            }
            // Reached when nothing matched. A name of "None" returns earlier and leaves
            // FilterWheel unchanged.
            this.FilterWheel = ASCOMFilterWheelEmpty.App;
            return false;
        }
        public void Disconnect()
        {
            this.FilterWheel.Disconnect();
            this.FilterWheel = ASCOMFilterWheelEmpty.App;
        }
        private bool IsInternalFW(string name)
        {
            // Only these three names take the external-wheel path; every other name, including an
            // empty one, is searched among cameras.
            if (name == "EFW1" || name == "EFW2" || name == "EFW2/3")
                return false;
            return true;
        }
        #endregion

        #region Properties
        public string FilterWheelName { get; set; }

        public string FilterWheelSerial { get; set; }
        public IASCOMFilterWheel FilterWheel { get; private set; }
        #endregion
    }
}
