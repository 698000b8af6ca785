namespace Ixsalin.Image
{
    /// <summary>
    /// The exposure mode of the camera.
    /// </summary>
    public enum CameraExposureMode
    {
        SingleImage = 0,
        LiveStream = 1,
    }
}
