/*
 * Connects to a chosen ASCOM telescope driver and uses it as the guider output. The choose action
 * stores the driver ID, the connection object calls OnConnect and OnDisconnect, and the guide
 * methods send pulse-guide commands to the driver. Connection status drives two flags: one
 * disables the chooser while connected, and the other reports guider control only while connected.
 * The telescope ID is kept through the settings file registered in the constructor.
 */
using System;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Image;
using ASCOM.DriverAccess;
using System.IO;
namespace Ixsalin.WPF
{
    public class ASCOMTelescope : BaseTimeListener, ITelescope, IGuiderControl, IASCOMTelescopeSettings
    {
        private SmartHandler<bool> canChoose = new SmartHandler<bool>(true);
        private SmartHandler<bool> canConnect = new SmartHandler<bool>(false);
        private SmartHandler<bool> hasGuiderControl = new SmartHandler<bool>(false);
        /// <summary>
        /// Null until OnConnect succeeds; the guide methods check the connection status before
        /// using it.
        /// </summary>
        private Telescope telescope;
        private DeviceConnection connection;

        public ASCOMTelescope(ITimingHelper timing, string settingsDir)
            : base(timing)
        {
            this.TelescopeID = new SmartHandler<string>(string.Empty);
            connection = new DeviceConnection(this.OnConnect, this.OnDisconnect);
            this.ChooseTelescope = new SmartAction(OnChooseTelescope, canChoose);
            AddListen<DeviceConnectionStatus>(connection.Status, delegate(DeviceConnectionStatus status)
            {
                canChoose.Value = !(status == DeviceConnectionStatus.Connected);
            }, false);
            AddListen<DeviceConnectionStatus>(connection.Status, delegate(DeviceConnectionStatus s)
            {
                hasGuiderControl.Value = (s == DeviceConnectionStatus.Connected);
            }, false);

            AddSaveFile<IASCOMTelescopeSettings>(this, Path.Combine(settingsDir, "ASCOMTelescope.txt"));
        }
        /// <summary>
        /// Choose receives the current ID, and its return value replaces that ID; canConnect then
        /// follows whether the result is non-empty.
        /// </summary>
        private void OnChooseTelescope()
        {
            TelescopeID.Value = ASCOM.DriverAccess.Telescope.Choose(TelescopeID.Value);
            if (string.IsNullOrEmpty(TelescopeID.Value))
            {
                canConnect.Value = false;

                return;
            }

            canConnect.Value = true;

            return;

        }
        /// <summary>
        /// If creating or connecting the driver throws, the field is cleared and the connection is
        /// marked failed rather than connected.
        /// </summary>
        private void OnConnect()
        {
            try
            {
                this.telescope = new ASCOM.DriverAccess.Telescope(this.TelescopeID.Value);
                this.telescope.Connected = true;
                connection.SetConnected();
            }
            catch (Exception ex)
            {
                this.telescope = null;
                DebugReporter.WriteMessage("Failed to connect to an ASCOM Telescope " + ex);
                connection.SetFailedToConnect(string.IsNullOrEmpty(this.TelescopeID.Value) ? "ASCOM Telescope Not Choosen" : "Failed to connect to ASCOM Telescope: " + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the focuser, the driver is released before the status changes to disconnected. If
        /// releasing throws, the error is logged and the field keeps its reference, but the status
        /// is still set to disconnected.
        /// </summary>
        private void OnDisconnect()
        {
            if (this.telescope != null)
            {
                try
                {
                    this.telescope.Connected = false;
                    this.telescope = null;
                }
                catch (Exception ex)
                {
                    DebugReporter.WriteMessage("Failed to disconnect from an ASCOM Focuser " + ex);
                }
            }
            connection.SetDisconnected();
        }

        #region ITelescope Members

        public ISmartAction ChooseTelescope
        {
            get;
            private set;
        }

        public Ixsalin.Image.IDeviceConnection Connection
        {
            get { return connection; }
        }

        #endregion

        #region IGuiderControl Members

        /// <summary>
        /// Does nothing unless connected; otherwise it sends one pulse with int.MaxValue as the
        /// duration in milliseconds. Exceptions from the driver are not caught here.
        /// </summary>
        public void Guide(GuideDirection direction)
        {
            DebugReporter.WriteMessage(string.Format("Guide {0}", direction));
            if (!this.connection.IsConnected())
            {
                return;
            }

            this.telescope.PulseGuide((ASCOM.DeviceInterface.GuideDirections)direction, int.MaxValue);
  
        }

        public void GuidePort(int nibble)
        {
        }

        /// <summary>
        /// Does nothing unless connected. Driver exceptions are logged rather than rethrown, so a
        /// failed pulse shows up only in the debug log.
        /// </summary>
        public void PulseGuide(GuideDirection direction, int ms)
        {
            DebugReporter.WriteMessage(string.Format("PulseGuide {0} {1}", direction, ms)); 
            if (!this.connection.IsConnected())
            {
                return;
            }
          
            DebugReporter.WriteMessage(string.Format("\tPrePulse"));
            try
            {
                this.telescope.PulseGuide((ASCOM.DeviceInterface.GuideDirections)direction, ms);
                DebugReporter.WriteMessage(string.Format("\tPostPulse")); 
                
            }
            catch (Exception ex)
            {
                DebugReporter.WriteMessage(string.Format("\t{0}", ex.ToString()));
            }

        }

        public void StopGuiding()
        {

        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return this.hasGuiderControl; }
        }

        #endregion

        #region IASCOMTelescopeSettings Members

        public ISetableSmartHandler<string> TelescopeID
        {
            get;
            private set;
        }

        #endregion
    }
}
