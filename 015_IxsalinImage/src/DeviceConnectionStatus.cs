namespace Ixsalin.Image
{
    /// <summary>
    /// The connection status of a device.
    /// </summary>
    public enum DeviceConnectionStatus
    {
        NotConnected = 0,
        Connecting = 1,
        Connected = 2,
        FailedToConnect = 3,
    }
}
