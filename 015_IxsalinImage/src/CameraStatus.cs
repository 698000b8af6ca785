namespace Ixsalin.Image
{
    /// <summary>
    /// The status of the camera.
    /// </summary>
    public enum CameraStatus
    {
        NotConnected = 0,
        Connecting = 1,
        ConnectFailed = 2,
        Standby = 3,
        TakingImage = 4,
        DownloadingImage = 5,
        WaitingToStartExposure = 6,
        Failed = 7,
        Reading = 8,
    }
}
