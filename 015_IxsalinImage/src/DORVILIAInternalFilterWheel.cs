/*
 * Wraps a filter wheel built into a camera and reached through IQSIDLL. Set stores the device
 * handle, reads the slot count and current slot, and can connect. A repeating Cycle then polls the
 * DLL while connected, refreshing the count, the one-based Position and the Idle/Moving state.
 * Writing Target sends the zero-based slot straight to the DLL. Filter data lives in a Filters
 * child that is saved on disconnect.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;
using System.Windows.Forms;

namespace Ixsalin.Image
{
    public class DORVILIAInternalFilterWheel : BaseTimeListener, IFilterWheel
    {
        private IQSIDLL dll;
        /// <summary>
        /// Device handle given by Set; every DLL call uses it and it stays 0 until Set is called.
        /// </summary>
        private uint handle;

        private DeviceConnection deviceConnection;
        private SmartHandler<string> serialNumber;
        private SmartHandler<FilterWheelType> type;

        private SmartHandler<int> nmrPosition;
        private SmartHandler<int> position;
        private SmartHandler<int> target;
        private SmartHandler<FilterWheelState> state;

        private Filters filters;
        /// <summary>
        /// True from connecting until the first successful poll; while set, a Cycle that finds no
        /// connection shows the warning once.
        /// </summary>
        private bool firstCycle = false;

        public DORVILIAInternalFilterWheel(ITimingHelper timing, IQSIDLL dll)
            :
            base(timing)
        {
            this.dll = dll;
            this.handle = 0;

            this.deviceConnection = new DeviceConnection(OnConnect, OnDisconnect);
            this.serialNumber = new SmartHandler<string>(string.Empty);
            this.type = new SmartHandler<FilterWheelType>(FilterWheelType.Internal);

            this.nmrPosition = new SmartHandler<int>(0);
            this.position = new SmartHandler<int>(0);
            // While Target is -1 no slot can equal it, so Cycle reports Moving until a Target is
            // written.
            this.target = new SmartHandler<int>(-1);
            this.state = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);

            this.filters = this.AddChild(new Filters());

            //only respond to changes in target...
            this.AddListen(this.target,
                () =>
                {
                    // Only a change of Target issues a move, passing the zero-based slot
                    // unchanged.
                    this.dll.SetFilterWheelPosition(this.handle, this.target.Value);
                });

            this.AddRepeat(Cycle, "DORVILIAInternalFilterWheel-Cycle");
        }

        private void OnConnect()
        {
            this.deviceConnection.SetConnected();
            this.firstCycle = true;
            // Polls at once with firstCycle set, so a failed connection warns immediately; a
            // successful poll clears the flag.
            this.Cycle();
        }
        private void OnDisconnect()
        {
            this.deviceConnection.SetDisconnected();
            // Filter data is saved whenever the wheel disconnects.
            this.filters.SaveFilters();
        }

        public void Set(uint handle, string name, string serialNumber, bool connectNow)
        {
            this.handle = handle;
            this.serialNumber.Value = serialNumber;
            
            //get position count
            //get position...
            int npos = 0;
            this.dll.GetFilterWheelPositionCount(this.handle, out npos);
            int pos = 0;
            this.dll.GetFilterWheelPosition(this.handle, out pos);

            this.nmrPosition.Value = npos;
            this.filters.Set(name, serialNumber, npos);
            // The DLL slot is zero-based and Position is one-based, so DLL slot 0 becomes Position
            // 1.
            this.position.Value = pos + 1;

            if (connectNow)
            {
                this.deviceConnection.ConnectToggle.DoOn();
            }
        }

        private void Cycle()
        {
            if (!this.deviceConnection.IsConnected())
            {
                if (this.firstCycle)
                {
                    MessageBox.Show(
"The filter wheel could not be connected. Please refer to Section \"Adjusting the motor tension\" of the camera manual for troubleshooting steps. If the issue persists, contact technical support for further assistance.",
"Warning",
MessageBoxButtons.OK,
MessageBoxIcon.Warning);
                    // Cleared so the dialog appears once per connect attempt, not on every repeat.
                    this.firstCycle = false;
                }

                return;
            }

            int pos = 0;
            // A failed read skips this tick, leaving all values and firstCycle unchanged.
            if (!this.dll.GetFilterWheelPosition(this.handle, out pos))
            {
                return;
            }

            int npos = 0;
            this.dll.GetFilterWheelPositionCount(this.handle, out npos);

            this.nmrPosition.Value = npos;

            // Compared in zero-based terms: Target 2 with DLL slot 2 reads Idle, while Position
            // becomes 3.
            this.state.Value = pos == this.target.Value ? FilterWheelState.Idle : FilterWheelState.Moving;

            this.position.Value = pos + 1;

            this.firstCycle = false;
        }

        public IDeviceConnection Connection { get { return this.deviceConnection; } }

        public ISmartHandler<string> SerialNumber { get { return this.serialNumber; } }
        public ISmartHandler<FilterWheelType> Type { get { return this.type; } }
        public ISmartHandler<int> NmrPosition { get { return this.nmrPosition; } }
        public ISmartHandler<int> Position { get { return this.position; } }
        public ISetableSmartHandler<int> Target { get { return this.target; } }
        public ISmartHandler<FilterWheelState> State { get { return this.state; } }
        public IFilters Filters { get { return this.filters; } }
        /// <summary>
        /// This wheel offers no acceleration or speed settings, so empty ranges are returned.
        /// </summary>
        public ISmartRangeUInt Acceleration { get { return SmartRangeUInt.Empty; } }
        public ISmartRangeInt AccelerationCount { get { return SmartRangeInt.Empty; } }
        public ISmartRangeUInt Speed { get { return SmartRangeUInt.Empty; } }
    }
}
