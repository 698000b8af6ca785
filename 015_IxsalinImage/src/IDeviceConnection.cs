/*
 * Connection state for a device: a connect toggle, status, a connected flag and an error message.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDeviceConnection
    {
        ISmartToggle ConnectToggle { get; }
        ISmartHandler<DeviceConnectionStatus> Status { get; }
        ISmartHandler<bool> IsConnected { get; }
        ISmartHandler<String> ErrorMessage { get; }
    }
}
