/*
 * Generic control base over a controllable camera type that adds a shutdown operation.
 */
namespace Ixsalin.Image
{
    public interface IManageableCameraControlBase<TCam> : ICameraControlBase<TCam> where TCam : IControllableCamera
    {
        void Shutdown();
    }
}
