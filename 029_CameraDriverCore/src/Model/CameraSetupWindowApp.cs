namespace CameraDriver.Core.Model
{
    using ASCOM.Utilities;
    using Ixsalin.Core;
    using Ixsalin.Image;

    /// <summary>
    /// Implementation of the <see cref="ICameraSetupWindowApp"/>
    /// </summary>
    public class CameraSetupWindowApp : StandardApp, ICameraSetupWindowApp
    {
        /// <summary>
        /// The result of the window dialog.
        /// </summary>
        private readonly SmartHandler<bool?> result;

        public CameraSetupWindowApp(string appName, ITimingHelper timing, IArtemisDLL dll, TraceLogger traceLogger, bool canChooseCamera, bool showCameraSettings)
            : base(appName, IxsalinApplicationType.Sdk, timing)
        {
            this.result = new SmartHandler<bool?>();

            this.OK = new SmartAction(() => this.result.Value = true);
            this.Cancel = new SmartAction(() => this.result.Value = false);
            this.Trace = new SmartHandler<bool>(traceLogger.Enabled);
            this.CanChooseCamera = new SmartHandler<bool>(canChooseCamera);
            this.ShowCameraSettings = new SmartHandler<bool>(showCameraSettings);

            // Create the camera manager object
            this.CameraManager = this.AddChild(new DeviceManagerCamera(timing, this.SettingsDir, dll: dll));

            // Create a listener that will listen to the Trace attribute changing
            this.AddListen(this.Trace, v => traceLogger.Enabled = v, false);

            // Adjust the exposure speed whenever the camera handles are set
            this.AddListen(this.CameraManager.Camera.HandlesSet, SetExposureSpeed, false);
        }

        private void SetExposureSpeed()
        {
            var options = this.CameraManager.Camera.CameraSpecificOptions;
            if (this.CameraManager.Camera.HandlesSet.Value)
            {
                // If the camera is of a certain type that has slow readout methods, then you can save time on each readout.
                // so check to see if the camera is on a fast setting and set it to the power save, as that's what we request.
                if ((options.ExposureSpeed.Value.Value == (ushort)CameraSpecificOptionsExposureSpeed.Fast) || (options.ExposureSpeed.Value.Value == (ushort)CameraSpecificOptionsExposureSpeed.Auto))
                {
                    options.ExposureSpeed.Value.Value = (ushort)CameraSpecificOptionsExposureSpeed.PowerSave;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can find a camera.
        /// </summary>
        /// <value><c>true</c> if this instance can find a camera; otherwise, <c>false</c>.</value>
        public ISetableSmartHandler<bool> CanChooseCamera { get; private set; }
        
        /// <summary>
        /// Gets a value indicating whether this instance can change camera settings.
        /// </summary>
        /// <value><c>true</c> if this instance can change camera settings; otherwise, <c>false</c>.</value>
        public ISetableSmartHandler<bool> ShowCameraSettings { get; private set; }

        /// <summary>
        /// Gets the camera manager.
        /// </summary>
        /// <value>The camera manager.</value>
        public IDeviceManagerCamera CameraManager { get; private set; }

        /// <summary>
        /// Gets the OK.
        /// </summary>
        /// <value>The OK.</value>
        public ISmartAction OK { get; private set; }

        /// <summary>
        /// Gets the Cancel.
        /// </summary>
        /// <value>The Cancel.</value>
        public ISmartAction Cancel { get; private set; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        public ISmartHandler<bool?> Result
        {
            get { return this.result; }
        }

        /// <summary>
        /// Gets the Trace.
        /// </summary>
        /// <value>The Trace.</value>
        public ISetableSmartHandler<bool> Trace { get; private set; }
    }
}
