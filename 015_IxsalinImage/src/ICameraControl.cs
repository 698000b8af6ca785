namespace Ixsalin.Image
{
    public interface ICameraControl : IManageableCameraControlBase<IControllableCamera>
    {
    }

    public interface IManageableRealCamera : IRealCamera, IManageableCamera
    {
    }

    /// <summary>
    /// The permanent hot pixels of a camera.
    /// </summary>
    public interface ICameraHotPixels
    {
    }

    public interface IFocusCamera : ICamera2
    {
    }

    public interface IExternalFilterWheelManager : Ixsalin.Core.IArray<IFilterWheel>
    {
    }

    public interface IToolTipControl
    {
        Ixsalin.Core.ISetableSmartHandler<bool> ShowToolTip { get; }
    }
}
