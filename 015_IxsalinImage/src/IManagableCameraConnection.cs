namespace Ixsalin.Image
{
    public interface IManagableCameraConnection : ICameraConnection
    {
        void ShutdownConnection();
    }
}
