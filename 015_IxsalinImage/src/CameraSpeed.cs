namespace Ixsalin.Image
{
    /// <summary>
    /// The speed of the camera.
    /// </summary>
    public enum CameraSpeed
    {
        Normal = 0,
        Fast = 1,
    }
}
