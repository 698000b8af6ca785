namespace Ixsalin.Image
{
    /// <summary>
    /// A basic interface for any application that managers or controls an active camera
    /// </summary>
    public interface IActiveCameraApp
    {
        /// <summary>
        /// Gets the active camera.
        /// </summary>
        ICamera2 ActiveCamera { get; }
    }
}
