namespace CameraDriver.Core.Model
{
    using Ixsalin.Core;
    using Ixsalin.Image;

    /// <summary>
    /// Describes the model behind the camera setup window
    /// </summary>
    public interface ICameraSetupWindowApp : IStandardApp
    {
        string AppName { get; }

        string Version { get; }

        /// <summary>
        /// Gets the OK.
        /// </summary>
        /// <value>The OK.</value>
        ISmartAction OK { get; }

        /// <summary>
        /// Gets the Cancel.
        /// </summary>
        /// <value>The Cancel.</value>
        ISmartAction Cancel { get; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        ISmartHandler<bool?> Result { get; }

        /// <summary>
        /// Gets the Trace.
        /// </summary>
        /// <value>The Trace.</value>
        ISetableSmartHandler<bool> Trace { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can find a camera.
        /// </summary>
        /// <value><c>true</c> if this instance can find a camera; otherwise, <c>false</c>.</value>
        ISetableSmartHandler<bool> CanChooseCamera { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can change camera settings.
        /// </summary>
        /// <value><c>true</c> if this instance can change camera settings; otherwise, <c>false</c>.</value>
        ISetableSmartHandler<bool> ShowCameraSettings { get; }

        /// <summary>
        /// Gets the camera manager.
        /// </summary>
        /// <value>The camera manager.</value>
        IDeviceManagerCamera CameraManager { get; }
    }
}
