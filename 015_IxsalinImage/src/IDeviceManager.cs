/*
 * Each manager is an updatable array of devices with a connect/disconnect toggle and a selected
 * device. The camera manager also exposes a camera and mock-guider settings, and the filter-wheel
 * manager exposes the wheel.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDeviceManagerCamera : IArray<IDevice>, ISimpleUpdatable
    {
        ISmartToggle ConnectDisconnectToggle { get; }
        ISetableSmartHandler<IDevice> SelectedDevice { get; }
        ICamera2 Camera { get; }
        ISetableSmartHandler<bool> AllowMockGuider { get; }
        ISetableSmartHandler<String> MockCameraImage { get; }
    }

    public interface IDeviceManagerFilterWheel : IArray<IDevice>, ISimpleUpdatable
    {
        ISmartToggle ConnectDisconnectToggle { get; }
        ISetableSmartHandler<IDevice> SelectedDevice { get; }
        IFilterWheel FilterWheel { get; }
    }
}
