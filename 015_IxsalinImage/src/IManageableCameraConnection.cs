/*
 * Camera connection contract that can also be shut down.
 */
namespace Ixsalin.Image
{
    public interface IManageableCameraConnection : ICameraConnection
    {
        void ShutdownConnection();
    }
}
