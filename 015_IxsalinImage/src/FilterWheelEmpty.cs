/*
 * Stands in for a filter wheel when none is selected. Its state handlers start at neutral values:
 * an empty serial, type None, zero positions and Idle. Its connection is DeviceConnection.Empty,
 * and ToString reports "None". FilterWheelManager passes the shared Empty instance to
 * FilterWheelHolder.Set when its source type is None. The class itself never writes to its
 * handlers after construction.
 */
#region Using

using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public class FilterWheelEmpty : IFilterWheel
    {
        /// <summary>
        /// A single shared instance, so every caller of Empty sees the same handler objects,
        /// including the settable Target.
        /// </summary>
        private static IFilterWheel empty = new FilterWheelEmpty();

        public static IFilterWheel Empty
        {
            get
            {
                return empty;
            }
        }

        public FilterWheelEmpty()
        {
            SerialNumber = new SmartHandler<string>(string.Empty);
            Type = new SmartHandler<FilterWheelType>(FilterWheelType.None);
            NmrPosition = new SmartHandler<int>(0);
            Position = new SmartHandler<int>(0);
            Target = new SmartHandler<int>(0);
            State = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);
        }

        public override string ToString()
        {
            return ("None");
        }

        public IDeviceConnection Connection
        {
            get
            {
                return DeviceConnection.Empty;
            }
        }

        public Core.ISmartHandler<string> SerialNumber
        {
            get;
            private set;
        }

        public Core.ISmartHandler<FilterWheelType> Type
        {
            get;
            private set;
        }

        public Core.ISmartHandler<int> NmrPosition
        {
            get;
            private set;
        }

        public Core.ISmartHandler<int> Position
        {
            get;
            private set;
        }

        public Core.ISetableSmartHandler<int> Target
        {
            get;
            private set;
        }

        public Core.ISmartHandler<FilterWheelState> State
        {
            get;
            private set;
        }

        /// <summary>
        /// Filters, Acceleration, AccelerationCount and Speed are never assigned and stay null.
        /// FiltersHolder.Set treats a null source as Clear, so a holder switched to this wheel ends
        /// up with an empty filter list.
        /// </summary>
        public IFilters Filters
        {
            get;
            private set;
        }

        public Core.ISmartRangeUInt Acceleration
        {
            get;
            private set;
        }

        public Core.ISmartRangeInt AccelerationCount
        {
            get;
            private set;
        }

        public Core.ISmartRangeUInt Speed
        {
            get;
            private set;
        }
    }
}
