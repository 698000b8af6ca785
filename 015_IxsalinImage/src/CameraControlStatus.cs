namespace Ixsalin.Image
{
    /// <summary>
    /// The status of the camera control.
    /// </summary>
    public enum CameraControlStatus
    {
        NotConnected = 0,
        NotRunning = 1,
        SingleImage = 2,
        LiveStream = 3,
    }
}
