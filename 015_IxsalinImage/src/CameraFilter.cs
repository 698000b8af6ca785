namespace Ixsalin.Image
{
    /// <summary>
    /// Decides if the given camera is to be used.
    /// </summary>
    /// <param name="camera">The camera</param>
    /// <returns>True if the camera passes the filter</returns>
    public delegate bool CameraFilter(ICamera2 camera);
}
