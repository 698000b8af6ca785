/*
 * Wraps a chosen ASCOM focuser driver as an observable focuser. The choose action stores a driver
 * ID, and the connection object calls OnConnect and OnDisconnect. While connected, a repeated
 * cycle copies the driver's position and moving flag into observable handlers. OnConnect builds
 * the target-position range from the driver's MaxStep and current position, and SetPosition moves
 * the driver toward that target. The driver field is set only in OnConnect, so every read of it is
 * gated on the connection reporting connected, and the focuser ID is kept through the settings
 * file registered in the constructor.
 */
using System;
using System.Linq;
using ASCOM.DriverAccess;
using Ixsalin.Core;
using Ixsalin.Image;
using System.IO;
namespace Ixsalin.WPF
{
    /// <summary>
    /// ASOM Focuser
    /// </summary>
    public class ASCOMFocuser : BaseTimeListener, Ixsalin.Image.IFocuser, IASCOMFocuserSettings
    {
        #region Members
        /// <summary>
        /// Driver instance: null until OnConnect succeeds, and reset to null after a failed connect
        /// or a disconnect that completes without error.
        /// </summary>
        private ASCOM.DriverAccess.Focuser ascomFocuser = null;
        private Ixsalin.Image.DeviceConnection connection;
        /// <summary>
        /// Enables the choose action; the status listener clears it while connected, so the driver
        /// cannot be replaced in the middle of a session.
        /// </summary>
        private SmartHandler<bool> canChoose = new SmartHandler<bool>(true);
        private SmartHandler<bool> canConnect = new SmartHandler<bool>(false);
        /// <summary>
        /// Holds -1 until the first read from the driver.
        /// </summary>
        private SmartHandler<int> position;
        private SmartRangeIntHolder targetPosition;
        private SmartHandler<bool> isMoving = new SmartHandler<bool>(false);
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public ASCOMFocuser(ITimingHelper timing, string settingsDir)
            : base(timing)
        {
            this.FocuserID = new SmartHandler<string>("");
            connection = new DeviceConnection(this.OnConnect, this.OnDisconnect);
            ChooseFocuser = new SmartAction(OnChooseFocuser, canChoose);
            position = new SmartHandler<int>(-1);
            targetPosition = new SmartRangeIntHolder();
            SetPosition = new SmartAction(OnSetPosition);
            // Keeps canChoose the inverse of the Connected status.
            AddListen<DeviceConnectionStatus>(connection.Status, delegate(DeviceConnectionStatus status)
            {
                canChoose.Value = !(status == DeviceConnectionStatus.Connected);
            }, false);
            // Re-evaluates canConnect whenever FocuserID changes.
            AddListen(FocuserID, this.SetCanConnect, false);
            AddRepeat(this.OnCycle, "IxsalinFocuser-Cycle");
            this.AddSaveFile<IASCOMFocuserSettings>(this, Path.Combine(settingsDir, "ASCOMFocuser.txt"));
        }
        /// <summary>
        /// Polling step run repeatedly by the base class; it touches the driver only while the
        /// connection reports connected, since ascomFocuser is null otherwise.
        /// </summary>
        private void OnCycle()
        {
         
            if (connection.IsConnected())
            {
                position.Value = ascomFocuser.Position;
                isMoving.Value = ascomFocuser.IsMoving;
            }
        }
        private void OnConnect()
        {
            try
            {

                this.ascomFocuser = new ASCOM.DriverAccess.Focuser(FocuserID.Value);
                ascomFocuser.Link = true;
                ascomFocuser.Connected = true;
                position.Value = ascomFocuser.Position;
                // A MaxStep of 0 is treated as no reported limit, and the range is capped at
                // 1000000. Otherwise the range spans 0 to MaxStep; for example, MaxStep 50000 at
                // position 12000 gives the range 0..50000 starting at 12000.
                if (ascomFocuser.MaxStep == 0)
                {
                    targetPosition.SetFrom(SmartRangeInt.CreateLinear(0, 1000000, ascomFocuser.Position, 10));
                }
                else
                {
                    targetPosition.SetFrom(SmartRangeInt.CreateLinear(0, ascomFocuser.MaxStep, ascomFocuser.Position, 10));
                }
                // The connection is reported connected only after every driver call above
                // succeeds; any exception skips this line and marks the connection failed instead.
                connection.SetConnected();

            }
            catch (Exception ex)
            {
                ascomFocuser = null;
                DebugReporter.WriteMessage("Failed to connect to an ASCOM Focuser " + ex);
                connection.SetFailedToConnect(string.IsNullOrEmpty(FocuserID.Value) ? "ASCOM Focuser Not Chosen" : "Failed to connect to ASCOM Focuser: " + ex.Message);
            }
        }
        private void OnDisconnect()
        {
            // Status changes to disconnected before the driver is released, so the cycle stops
            // reading the driver even if releasing it throws.
            connection.SetDisconnected();
            if (ascomFocuser != null)
            {
                try
                {
                    ascomFocuser.Link = false;
                    ascomFocuser.Connected = false;
                    ascomFocuser = null;
                }
                catch (Exception ex)
                {
                    DebugReporter.WriteMessage("Failed to disconnect from an ASCOM Focuser " + ex);
                }
            }
        }
        /// <summary>
        /// canConnect is true exactly when FocuserID is neither null nor empty.
        /// </summary>
        private void SetCanConnect()
        {
            if (string.IsNullOrEmpty(FocuserID.Value))
            {
                canConnect.Value = false;

                return;
            }

            canConnect.Value = true;

        }
        private void OnChooseFocuser()
        {
            // Choose is given an empty string rather than null when no ID is stored yet; whatever
            // it returns replaces FocuserID.
            string initFocuser = FocuserID.Value == null ? "" : FocuserID.Value;
            FocuserID.Value = ASCOM.DriverAccess.Focuser.Choose(initFocuser);
            SetCanConnect();
            return;
        }
        /// <summary>
        /// Absolute drivers receive the target step directly, while relative drivers receive the
        /// offset from the current position; for example, target 5200 at position 5000 moves +200.
        /// OnCycle then refreshes Position and IsMoving at once instead of waiting for the next
        /// repeat.
        /// </summary>
        private void OnSetPosition()
        {
            if (!connection.IsConnected())
            {
                return;
            }
            if (ascomFocuser.Absolute)
            {
                this.ascomFocuser.Move(targetPosition.Value.Value);

            }
            else
            {
                this.ascomFocuser.Move(targetPosition.Value.Value - ascomFocuser.Position);
            }
            OnCycle();
        }
        #region IFocuser Members

        public Ixsalin.Image.IDeviceConnection Connection
        {
            get { return connection; }
        }

        public ISmartAction ChooseFocuser
        {
            get;
            private set;
        }

        public ISmartHandler<int> Position
        {
            get { return position; }
        }

        public ISmartRangeInt TargetPosition
        {
            get { return targetPosition; }
        }

        public ISmartAction SetPosition
        {
            get;
            private set;
        }

        public ISmartHandler<bool> IsMoving
        {
            get { return isMoving; }
        }

        public ISetableSmartHandler<string> FocuserID { get; private set; }

        #endregion
    }
}
