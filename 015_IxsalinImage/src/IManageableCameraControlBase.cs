namespace Ixsalin.Image
{
    public interface IManageableCameraControlBase<TCam> : ICameraControlBase<TCam> where TCam : IControlableCamera
    {
        void Shutdown();
    }
}
