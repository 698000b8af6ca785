/*
 * Camera contract that adds reconnect, shutdown and colour-mode selection to the controllable
 * camera.
 */
namespace Ixsalin.Image
{
    public interface IManageableCamera : IControllableCamera, ICamera
    {
        void Reconnect();
        void Shutdown();
        void SetColourMode(CameraColourMode type);
    }
}
