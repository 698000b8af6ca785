/*
 * Chooses the filter wheel source and exposes the resulting wheel, its device manager and a
 * connect/disconnect toggle.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFilterWheelManager
	{
		ISetableSmartHandler<FilterWheelSource> Type { get; }
		IFilterWheel FilterWheel { get; }
		IDeviceManagerFilterWheel DeviceManager { get; }
		ISmartToggle ConnectDisconnectToggle { get; }
	}
}
