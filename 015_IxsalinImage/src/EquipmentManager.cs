/*
 * Groups a main and a guide imager manager under one connection that connects or disconnects both
 * together and reports a combined status. A repeating Cycle performs a one-time automatic connect
 * as soon as both managers report they are ready, but only when the saved AutoConnect setting is
 * on. A failed connect produces text for each imager, listing every configured component that did
 * not reach Connected.
 */
using System;
using System.Text;
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
    /// <summary/>
    public class EquipmentManager
        : BaseTimeListener, IEquipmentManager, IEquipment
    {

        private DeviceConnection connection;
        /// <summary/>
        public EquipmentManager(ITimingHelper timing,
             string dataDir, 
            string settingsDir,
            string appName, IArtemisDLL dll, 
            IComponentFactory componentFactory,
            IOSHelperImage osHelper,
            IIxsalinMemoryMappedFileFactory mmfFactory)
            : base(timing)
        {
            string settingsBase = Path.Combine(settingsDir, "Equipment");
            this.MainCameraManager = this.AddChild<ImagerManager>(new ImagerManager(
                timing, dll,
                dataDir, Path.Combine(settingsBase, "MainImager"),
                appName, componentFactory,
                osHelper, mmfFactory, null));
            // The guide imager manager is given the main manager's camera as its last argument.
            this.GuideCameraManager = this.AddChild<ImagerManager>(new ImagerManager(
                timing, dll, dataDir, 
                Path.Combine(settingsBase, "GuideImager"),
                appName, componentFactory,
                osHelper, mmfFactory, this.MainCameraManager.Camera));

            
            this.connection = new DeviceConnection(this.Connect,
                this.Disconnect);

            this.Settings = this.AddChild<EquipmentManagerSettings>(new EquipmentManagerSettings(settingsBase));
            // With AutoConnect off, auto-connect counts as already done and Cycle returns at once;
            // the setting is read only here, so later changes to it are not seen by Cycle.
            this.autoConnectDone = !this.Settings.AutoConnect.Value;
            this.AddRepeat(this.Cycle, "EquipmentManager-Cycle"); 
        }

        private bool autoConnectDone;
        private void Cycle()
        {
            if (autoConnectDone)
            {
                return;
            }
            //wait until are ready then do auto connect.
            if (this.MainCameraManager.ReadyToConnect() &&
                this.GuideCameraManager.ReadyToConnect())
            {
                // Goes through the public toggle, which calls Connect below. The flag is set
                // afterwards whatever the result, so a failed auto-connect is not retried.
                this.Connection.ConnectToggle.DoOn();
                this.autoConnectDone = true;
            }
        }

        private void Connect()
        {
            //Lets go through each device manager and connect to each one in sequence.
            //if fails to connect, fail to connect
            var mainConnection = this.MainCameraManager.Connection;
            var guiderConnection = this.GuideCameraManager.Connection;
            
            // Both connects run even if the first one fails, so the error text can cover both
            // imagers.
            mainConnection.ConnectToggle.DoOn();
            guiderConnection.ConnectToggle.DoOn();

            if (mainConnection.IsConnected() &&
                guiderConnection.IsConnected())
            {
                // The combined connection succeeds only when both imagers report connected.
                this.connection.SetConnected();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                //failure, work out what failed:
                sb.AppendLine(this.PrintError("Main Camera", this.MainCameraManager, false));
                sb.AppendLine(string.Empty);
                // Only the guide camera's section checks the guider, because includeGuider is true
                // only in this call.
                sb.AppendLine(this.PrintError("Guide Camera", this.GuideCameraManager, true));
                this.connection.SetFailedToConnect(sb.ToString());
            }
        }

        private void Disconnect()
        {
            this.MainCameraManager.Connection.ConnectToggle.DoOff();
            this.GuideCameraManager.Connection.ConnectToggle.DoOff();
            this.connection.SetDisconnected();
        }

        private string PrintError(string name, IImagerManager imager, bool includeGuider)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(name);
            bool ok = true;
            // A component counts as failed only if it is configured (a camera not named "No
            // Camera", or a type other than None) and its status is not Connected. For example, a
            // main imager with a connected camera and no filter wheel or focuser prints its name
            // and then "\tOK".
            if ((imager.CameraManager.Camera.Name.Value != "No Camera") &&
                imager.Camera.Connection.Status.Value != DeviceConnectionStatus.Connected)
            {
                ok = false;
                sb.AppendLine(string.Format("\tCamera\t{0}",
                    imager.Camera.Connection.Print()));
            }
            if (imager.FilterWheelManager.Type.Value != FilterWheelSource.None &&
                imager.FilterWheel.Connection.Status.Value != DeviceConnectionStatus.Connected)
            {
                ok = false;
                sb.AppendLine(string.Format("\tFilterwheel\t{0}",
                    imager.FilterWheel.Connection.Print()));
            }
            if (imager.FocuserManager.Type.Value != FocuserType.None &&
                imager.Focuser.Connection.Status.Value != DeviceConnectionStatus.Connected)
            {
                ok = false;
                sb.AppendLine(string.Format("\tFocuser\t{0}",
                    imager.Focuser.Connection.Print()));
            }
            if (includeGuider && 
                imager.GuiderManager.Type.Value != GuiderControlSource.None &&
                imager.Guider.Connection.Status.Value != DeviceConnectionStatus.Connected)
            {
                ok = false;
                sb.AppendLine(string.Format("\tGuider\t{0}",
                    imager.Guider.Connection.Print()));
            }
            if (ok)
            {
                sb.AppendLine("\tOK");
            }
            return sb.ToString();
        }

        /// <inheritdoc/>
        public IDeviceConnection Connection
        {
            get
            {
                return this.connection;
            }
        }

        /// <inheritdoc/>
        public IImagerManager MainCameraManager
        {
            get;
            private set;
        }
        /// <inheritdoc/>
        public IImagerManager GuideCameraManager
        {
            get;
            private set;
        }

        /// <inheritdoc/>
        public IImager MainImager
        {
            get
            {
                // The manager object itself serves as the IImager.
                return this.MainCameraManager;
            }
        }
        /// <inheritdoc/>
        public IImager GuideImager
        {
            get
            {
                return this.GuideCameraManager;
            }
        }

        /// <inheritdoc/>
        public IEquipmentManagerSettings Settings
        {
            get;
            private set;
        }
    }
}
