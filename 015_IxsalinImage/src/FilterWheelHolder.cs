/*
 * Presents one stable IFilterWheel whose source can be swapped at runtime. Each member is backed
 * by a holder object that is created once in the constructor and returned by the getters. Set
 * hands every member of another wheel to the matching holder. FilterWheelManager keeps one
 * instance and calls Set whenever its source type changes, so anything bound to the returned
 * objects keeps the same references while the wheel underneath changes. Set(null), also reached
 * through Clear, resets every holder instead.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FilterWheelHolder : IFilterWheel
    {
        /// <summary>
        /// These fields are assigned only in the constructor, so the objects the getters hand out
        /// stay the same for the holder's whole lifetime.
        /// </summary>
        private DeviceConnectionHolder deviceConnection;
        private SmartHandlerHolder<string> serialNumber;
        private SmartHandlerHolder<FilterWheelType> type;
        private SmartHandlerHolder<int> nmrPosition;
        private SmartHandlerHolder<int> position;
        private SmartSettableHandlerHolder<int> target;
        private SmartHandlerHolder<FilterWheelState> state;
        private FiltersHolder filters;
        private SmartRangeUIntHolder acceleration;
        private SmartRangeIntHolder accelerationCount;
        private SmartRangeUIntHolder speed;

        /// <summary>
        /// Starts with the same neutral values FilterWheelEmpty uses: an empty serial, None, zero
        /// counts and Idle. A null argument leaves those defaults in place and never calls Set.
        /// </summary>
        public FilterWheelHolder(IFilterWheel fiterWheel = null)
        {
            deviceConnection = new DeviceConnectionHolder();
            serialNumber = new SmartHandlerHolder<string>(string.Empty);
            type = new SmartHandlerHolder<FilterWheelType>(FilterWheelType.None);
            nmrPosition = new SmartHandlerHolder<int>(0);
            position = new SmartHandlerHolder<int>(0);
            target = new SmartSettableHandlerHolder<int>(0);
            state = new SmartHandlerHolder<FilterWheelState>(FilterWheelState.Idle);
            filters = new FiltersHolder();
            acceleration = new SmartRangeUIntHolder();
            accelerationCount = new SmartRangeIntHolder();
            speed = new SmartRangeUIntHolder();
            if (fiterWheel != null) Set(fiterWheel);
        }

        public void Clear()
        {
            Set(null);
        }

        public void Set(IFilterWheel filterWheel)
        {
            // Null clears all eleven holders and returns before anything else is touched.
            // Otherwise the six handler holders take their source through SetHandler, the filter
            // list through Set, and the three ranges through SetFrom, with the connection handed
            // over last.
            if (filterWheel == null)
            {
                deviceConnection.Clear();
                serialNumber.Clear();
                type.Clear();
                nmrPosition.Clear();
                position.Clear();
                target.Clear();
                state.Clear();
                filters.Clear();
                acceleration.Clear();
                accelerationCount.Clear();
                speed.Clear();
                return;
            }

            serialNumber.SetHandler(filterWheel.SerialNumber);
            type.SetHandler(filterWheel.Type);
            nmrPosition.SetHandler(filterWheel.NmrPosition);
            position.SetHandler(filterWheel.Position);
            target.SetHandler(filterWheel.Target);
            state.SetHandler(filterWheel.State);
            filters.Set(filterWheel.Filters);
            acceleration.SetFrom(filterWheel.Acceleration);
            accelerationCount.SetFrom(filterWheel.AccelerationCount);
            speed.SetFrom(filterWheel.Speed);
            deviceConnection.Set(filterWheel.Connection);
        }

        public IDeviceConnection Connection
        {
            get { return deviceConnection; }
        }

        public Core.ISmartHandler<string> SerialNumber
        {
            get { return serialNumber; }
        }

        public Core.ISmartHandler<FilterWheelType> Type
        {
            get { return type; }
        }

        public Core.ISmartHandler<int> NmrPosition
        {
            get { return nmrPosition; }
        }

        public Core.ISmartHandler<int> Position
        {
            get { return position; }
        }

        public Core.ISetableSmartHandler<int> Target
        {
            get { return target; }
        }

        public Core.ISmartHandler<FilterWheelState> State
        {
            get { return state; }
        }

        public IFilters Filters
        {
            get { return filters; }
        }

        public Core.ISmartRangeUInt Acceleration
        {
            get { return acceleration; }
        }

        public Core.ISmartRangeInt AccelerationCount
        {
            get { return accelerationCount; }
        }

        public Core.ISmartRangeUInt Speed
        {
            get { return speed; }
        }
    }
}
