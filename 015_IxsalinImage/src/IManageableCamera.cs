namespace Ixsalin.Image
{
    public interface IManageableCamera : IControlableCamera, ICamera
    {
        void Reconnect();
        void Shutdown();
        void SetColourMode(CameraColourMode type);
    }
}
