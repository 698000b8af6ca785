/*
 * A filter wheel device: connection, serial number, type, slot count, current position and target,
 * state, filter list, and ranges for acceleration and speed.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFilterWheel
	{
		IDeviceConnection Connection { get; }
		ISmartHandler<string> SerialNumber { get; }
		ISmartHandler<FilterWheelType> Type { get; }
		
		ISmartHandler<int> NmrPosition { get; }
		ISmartHandler<int> Position { get; }
		/// <summary>
		/// Target is the only settable position member; Position and NmrPosition are read-only
		/// handlers.
		/// </summary>
		ISetableSmartHandler<int> Target { get; }

		ISmartHandler<FilterWheelState> State { get; }

		IFilters Filters { get; }

		ISmartRangeUInt Acceleration { get; }
		ISmartRangeInt AccelerationCount { get; }
		ISmartRangeUInt Speed { get; }
	}
}
