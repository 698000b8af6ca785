/*
 * Drives a filter wheel through the device library handle supplied by Set. Set also records
 * whether a wheel is present, then loads the saved filter list and motion settings. Changes to
 * Target, acceleration, acceleration count and speed are forwarded to the library as they happen.
 * Once connected, a repeating Cycle polls the wheel's position count, motion state and position.
 * The constructor starts with a zero handle, so Set must run before library calls reach a wheel.
 */
#region Using

using Ixsalin.Core;

using System;

#endregion

namespace Ixsalin.Image
{
    public class InternalFilterWheel : BaseTimeListener, IFilterWheel
    {
        private IArtemisDLL dll;
        /// <summary>
        /// Zero until Set is called; each listener and Cycle pass whatever value is current.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Gates both connection and persistence: without a wheel, OnConnect never marks the
        /// connection connected, so Cycle keeps returning early and no filters are saved.
        /// </summary>
        private bool hasFilterWheel;

        public InternalFilterWheel(ITimingHelper timing, IArtemisDLL dll) : base(timing)
        {
            this.dll = dll;

            handle = IntPtr.Zero;
            hasFilterWheel = false;
            deviceConnection = new DeviceConnection(OnConnect, OnDisconnect);
            serialNumber = new SmartHandler<string>(string.Empty);
            type = new SmartHandler<FilterWheelType>(FilterWheelType.Internal);
            nmrPosition = new SmartHandler<int>(0);
            position = new SmartHandler<int>(0);
            target = new SmartHandler<int>(-1);
            state = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);
            acceleration = new SmartRangeUIntHolder();
            accelerationCount = new SmartRangeIntHolder();
            speed = new SmartRangeUIntHolder();

            filters = AddChild(new Filters());

            // Each listener reads the handle only when it fires, so these calls reach the wheel
            // only after Set has stored a handle.
            AddListen(target, () => dll.FilterWheelMove(handle, target.Value));
            AddListen(acceleration.Value, () => dll.FilterWheelSetAcceleration(handle, acceleration.Value.Value));
            // The cast keeps the full value within the range Set builds, which tops out at
            // ushort.MaxValue.
            AddListen(accelerationCount.Value, () => dll.FilterWheelSetAccelerationCount(handle, (ushort) accelerationCount.Value.Value));
            AddListen(speed.Value, () => dll.FilterWheelSetSpeed(handle, speed.Value.Value));

            // Cycle is registered to repeat, but it does nothing until the connection is marked
            // connected.
            AddRepeat(Cycle, "InternalFilterWheel-Cycle");
        }

        private void OnConnect()
        {
            // Only a present wheel marks the connection connected. The immediate Cycle then
            // refreshes position data without waiting for the next repeat, or returns early if the
            // connection stayed unconnected.
            if (hasFilterWheel)
            {
                deviceConnection.SetConnected();
            }

            Cycle();
        }

        private void OnDisconnect()
        {
            deviceConnection.SetDisconnected();

            // Filters are saved only for a present wheel, matching Set, which loads them only in
            // that case.
            if(hasFilterWheel)
            {
                filters.SaveFilters();
            }
        }

        public void Set(IntPtr handle, string name, string serialNumber, bool hasFilterWheel, bool connectNow)
        {
            this.handle = handle;

            this.serialNumber.Value = serialNumber;
            this.hasFilterWheel = hasFilterWheel;

            int nmrPositions;
            int nextMove;
            int currentPosition;
            int nmrParameters;
            // Position data is read once here and published whether or not a wheel is present, so
            // the handlers are filled before the first Cycle.
            dll.FilterWheelInfo(handle, out nmrPositions, out nextMove, out currentPosition, out nmrParameters);

            if (hasFilterWheel)
            {
                // The list is sized to the reported position count: a 5-position wheel gets 5
                // entries, padded or trimmed from the saved file.
                filters.Set(name, serialNumber, nmrPositions);

                uint acceleration;
                dll.FilterWheelGetAcceleration(handle, out acceleration);
                ushort accelerationCount;
                dll.FilterWheelGetAccelerationCount(handle, out accelerationCount);
                uint speed;
                dll.FilterWheelGetSpeed(handle, out speed);

                // Each range spans its library type's full width, 0 to uint.MaxValue or 0 to
                // ushort.MaxValue, and starts at the value just read.
                this.acceleration.SetFrom(SmartRangeUInt.CreateLinear(0, uint.MaxValue, acceleration));
                this.accelerationCount.SetFrom(SmartRangeInt.CreateLinear(0, ushort.MaxValue, accelerationCount));
                this.speed.SetFrom(SmartRangeUInt.CreateLinear(0, uint.MaxValue, speed));
            }

            this.nmrPosition.Value = nmrPositions;
            // Any non-zero next move shows as Moving, and zero as Idle.
            state.Value = nextMove == 0 ? FilterWheelState.Idle : FilterWheelState.Moving;
            position.Value = currentPosition;

            if (connectNow)
            {
                // Toggles the DeviceConnection that was built with OnConnect as its connect
                // callback.
                deviceConnection.ConnectToggle.DoOn();
            }
        }

        private void Cycle()
        {
            if (!(deviceConnection.IsConnected()))
            {
                return;
            }

            int nmrPositions;
            int nextMove;
            int currentPosition;
            int nmrParameters;
            // A failed info call leaves the previous values in place until the next repeat.
            if (!dll.FilterWheelInfo(handle, out nmrPositions, out nextMove, out currentPosition, out nmrParameters))
            {
                return;
            }

            this.nmrPosition.Value = nmrPositions;
            state.Value = nextMove == 0 ? FilterWheelState.Idle : FilterWheelState.Moving;
            position.Value = currentPosition;
        }

        #region Backing Fields

        private DeviceConnection deviceConnection;
        private SmartHandler<string> serialNumber;
        private SmartHandler<FilterWheelType> type;
        private SmartHandler<int> nmrPosition;
        private SmartHandler<int> position;
        private SmartHandler<int> target;
        private SmartHandler<FilterWheelState> state;
        private Filters filters;
        private SmartRangeUIntHolder acceleration;
        private SmartRangeIntHolder accelerationCount;
        private SmartRangeUIntHolder speed;
        #endregion

        #region IFilterWheel Implementation

        public IDeviceConnection Connection
        {
            get
            {
                return deviceConnection;
            }
        }

        public ISmartHandler<string> SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }

        public ISmartHandler<FilterWheelType> Type
        {
            get
            {
                return type;
            }
        }

        public ISmartHandler<int> NmrPosition
        {
            get
            {
                return nmrPosition;
            }
        }

        public ISmartHandler<int> Position
        {
            get
            {
                return position;
            }
        }

        public ISetableSmartHandler<int> Target
        {
            get
            {
                return target;
            }
        }

        public ISmartHandler<FilterWheelState> State
        {
            get
            {
                return state;
            }
        }

        public IFilters Filters
        {
            get
            {
                return filters;
            }
        }

        public ISmartRangeUInt Acceleration
        {
            get
            {
                return acceleration;
            }
        }

        public ISmartRangeInt AccelerationCount
        {
            get
            {
                return accelerationCount;
            }
        }

        public ISmartRangeUInt Speed
        {
            get
            {
                return speed;
            }
        }
        #endregion
    }
}
