namespace Ixsalin.Image
{
    public interface IManagableCamera : IControlableCamera, ICamera
    {
        void Reconnect();
        void Shutdown();
        void SetColourMode(CameraColourMode type);
    }
}
