namespace Ixsalin.Image {
    using System;
    using Ixsalin.Core;
    using static Ixsalin.Core.Performance;

    /// <summary>
    /// Implementation of IDemoCam2 Interface
    /// </summary>
    public class DemoCam2 : Camera2Base, IDemoCam2 {
        private SmartHandler<ushort?> gain, offset;

        #region constructor

        /// <summary>
        /// Initialises a new instance of the DemoCam2 class
        /// </summary>
        /// <param name="timing">The timing helper to use</param>
        /// <param name="mmfFactory">Factory for memory mapped files</param>
        public DemoCam2(ITimingHelper timing, IIxsalinMemoryMappedFileFactory mmfFactory = null)
            : base(timing) {
            StartStopImage = new SmartToggle(StartImage, "Start Image", StopImage, "Stop Image");

            name.Value = DemoCam.DemoCamName;
            protocol.Value = 666;
            manufacturer.Value = "Ixsalin";
            description.Value = "Demo Cam";

            // create reply control
            ReplayControl = new DemoCamReplayControl(timing, mmfFactory);

            // create extra settings
            IsOn = new SmartHandler<bool>(false);
            IgnoreExposureTime = new SmartHandler<bool>(false);
            IsBinning = new SmartHandler<bool>(false);
            SetExposureSettings = new SmartHandler<bool>(false);
            SetStackingSettings = new SmartHandler<bool>(false);
            SaveRawData = new SmartHandler<bool>(false);
            CameraSpeed = new SmartHandler<CameraSpeed>(Ixsalin.Image.CameraSpeed.Normal);
            gain = new SmartHandler<ushort?>();
            offset = new SmartHandler<ushort?>();

            // create empty versions
            CoolingControl = EmptyCreator.Create<ICoolingControl>();
            ShutterControl = EmptyCreator.Create<ICameraShutterControl>();
            CameraGain = EmptyCreator.Create<ICameraGain>();

            // listen for changes
            AddListen(IsOn, AssertConnected);
            AddListen(ReplayControl.ReplayDir.Path, AssertConnected);

            AddListen(ReplayControl.Image, OnImageChanged);
            AddListen(ReplayControl.NextImage, OnNextImageChanged);

            AssertConnected();

            // add cycle for image taking
            AddRepeat(Cycle, "DemoCam-Cycle");
        }

        #endregion

        #region main image loop

        void Cycle() {
            switch (status.Value) {
                case CameraStatus.NotConnected:
                case CameraStatus.Connecting:
                case CameraStatus.Standby:
                    return;

                case CameraStatus.WaitingToStartExposure:
                    if (externalTrigger != null && !externalTrigger.CanTakeImage.Value) { return; }
                    exposureStartTime.Value = Timing.GetTime();
                    exposureEndTime.Value = exposureStartTime.Value.Add(exposureTime.Value.Value);
                    status.Value = CameraStatus.TakingImage;
                    return;

                default://if ignroer exposure time, or gone pass exposure time go forward!
                    if (IgnoreExposureTime.Value == false && Timing.GetTime() < exposureEndTime.Value) { return; }
                    ReplayControl.File.GoForward.Perform();
                    if (ReplayControl.File.IsAtEnd()) {
                        status.Value = CameraStatus.Standby;
                    }
                    else {
                        status.Value = CameraStatus.WaitingToStartExposure;
                    }
                    App.FireUpdated();
                    return;
            }
        }

        #endregion

        /// <summary>
        /// Sets the image trigger
        /// </summary>
        /// <param name="trigger">The trigger to set</param>
        public new void SetImageTrigger(IImageTrigger trigger) {
            base.SetImageTrigger(trigger);
        }

        private void OnImageChanged(IRawImage image) {
            FireImageGenerated(image);
        }
        private void OnNextImageChanged(IRawImage image) {
            IImageDetails details = image.Details;
            ExposureTime.Value.Value = details.ExposureTime;
            XBin.Value.Value = details.XBin;
            YBin.Value.Value = details.YBin;
            gain.Value = details.Gain;
            offset.Value = details.Offset;
        }

        private void AssertConnected() {
            if (ReplayControl.ReplayDir.IsValid.Value) {
                Connect();
            }
            else {
                Disconnect();
            }
        }

        private bool Connect() {
            if (Connection.IsConnected()) { return true; }
            if (!ReplayControl.ReplayDir.IsValid.Value) { return false; }

            deviceConnection.SetConnected();

            status.Value = CameraStatus.Standby;

            return true;
        }

        /// <summary>
        /// Disconnects the Demo Camera from the app
        /// </summary>
        public void Disconnect() {
            if (!Connection.IsConnected()) { return; }

            status.Value = CameraStatus.NotConnected;
        }

        private void StartImage() {
            status.Value = CameraStatus.WaitingToStartExposure;
        }
        private void StopImage() {
            status.Value = CameraStatus.Standby;
        }

        /// <summary>
        /// Gets a short image - returns null for democam
        /// </summary>
        /// <param name="time">The time to take the image for</param>
        public IRawImage TakeQuickImage(TimeSpan time) {
            return null;
        }

        /// <summary>
        /// Sets the dimensions of the camera
        /// </summary>
        /// <param name="width">Width of the camera - px</param>
        /// <param name="height">Height of the camera - px</param>
        public void SetDimensions(int width, int height) {
            this.nPixelsX.Value = width;
            this.nPixelsY.Value = height;
        }

        #region interfaces

        /// <summary>
        /// Gets the toggle that controls starting and stopping of an image
        /// </summary>
        public ISmartToggle StartStopImage { get; private set; }

        #region controls

        /// <summary>
        /// Gets the Amplifier control interface if supported, otherwise EmptyControl
        /// </summary>
        public IAmpControl Amplifier {
            get { return AmpControlEmpty.Empty; }
        }

        /// <summary>
        /// Gets the camera gain control if supported, otherwise EmptyControl
        /// </summary>
        public ICameraGain CameraGain { get; private set; }

        /// <summary>
        /// Gets the camera specific options if supported, otherwise EmptyControl
        /// </summary>
        public ICameraSpecificOptions CameraSpecificOptions {
            get { return CameraSpecificOptionsEmpty.Empty; }
        }

        /// <summary>
        /// Gets the column repair
        /// </summary>
        public ICameraColumnRepair ColumnRepair {
            get { return CameraColumnRepair.Empty; }
        }

        /// <summary>
        /// Gets the cooling control interface
        /// </summary>
        public ICoolingControl CoolingControl { get; private set; }

        /// <summary>
        /// Gets the dark mode control interface if supported, otherwise EmptyControl
        /// </summary>
        public IDarkModeControl DarkModeControl {
            get { return DarkModeControlEmpty.Empty; }
        }

        /// <summary>
        /// Gets the EEPDevice if supported, otherwise the Empty Device
        /// </summary>
        public IEEPDevice EEPDevice {
            get { return EEPDevices.Empty; }
        }

        /// <summary>
        /// Gets the filter wheel if supported, otherwise EmptyControl
        /// </summary>
        public IFilterWheel FilterWheel {
            get { return FilterWheelEmpty.Empty; }
        }

        /// <summary>
        /// Gets the firmware uploader if supported, oterwise EmptyCOntrol
        /// </summary>
        public IFirmwareUploader FirmwareUploader {
            get { return FirmwareUploaders.Empty; }
        }

        /// <summary>
        /// Gets the guider control interface if supportd, otherwise EmptyHandler
        /// </summary>
        public IGuiderControl GuiderControl {
            get { return GuiderControls.Empty; }
        }

        /// <summary>
        /// Gets the camera shutter control if supported, otherwise EmptyControl
        /// </summary>
        public ICameraShutterControl ShutterControl { get; private set; }

        /// <summary>
        /// Gets the overlapped exposure control interface if supported, otherwise EmptyControl
        /// </summary>
        public IOverlappedExposureControl OverlappedExposureControl {
            get { return OverlappedExposureControlEmpty.App; }
        }

        /// <summary>
        /// Gets the precharge monitor if supported, otherwise EmptyControl
        /// </summary>
        public IPrechargeMonitor PrechargeMonitor {
            get { return PrechargeMonitorEmpty.Empty; }
        }

        /// <summary>
        /// Gets the voltage monitor if supported, otherwise EmptyControl
        /// </summary>
        public IVoltageMonitor VoltageMonitor {
            get { return VoltageMonitorEmpty.Empty; }
        }

        /// <summary>
        /// Gets the window heater control interface if supported, otherwise EmptyControl
        /// </summary>
        public IWindowHeater WindowHeater {
            get { return Ixsalin.Image.WindowHeater.Empty; }
        }
        #endregion

        /// <summary>
        /// Gets the replay controller for this camera
        /// </summary>
        public IDemoCamReplayControl ReplayControl { get; private set; }

        /// <summary>
        /// Gets or sets whether the camera is on or not
        /// </summary>
        public ISetableSmartHandler<bool> IsOn { get; private set; }

        /// <summary>
        /// Gets or sets whether to ignore the exposure time
        /// </summary>
        public ISetableSmartHandler<bool> IgnoreExposureTime { get; private set; }

        /// <summary>
        /// Gets or sets whether the image should be binned or not
        /// </summary>
        public ISetableSmartHandler<bool> IsBinning { get; private set; }

        /// <summary>
        /// Gets or sets whether to change the exposure settings
        /// </summary>
        public ISetableSmartHandler<bool> SetExposureSettings { get; private set; }

        /// <summary>
        /// Gets or sets whether to set the stacking settings
        /// </summary>
        public ISetableSmartHandler<bool> SetStackingSettings { get; private set; }

        /// <summary>
        /// Gets or sets whether to save raw data
        /// </summary>
        public ISetableSmartHandler<bool> SaveRawData { get; private set; }

        /// <summary>
        /// Gets the gain value - read only
        /// </summary>
        public ISmartHandler<ushort?> Gain { get { return gain; } }

        /// <summary>
        /// Gets the offset value - read only
        /// </summary>
        public ISmartHandler<ushort?> Offset { get { return offset; } }

        /// <summary>
        /// Gets the preview mode control - empty
        /// </summary>
        public IPreviewModeControl PreviewModeControl {
            get { return PreviewControlEmpty.App; }
        }

        /// <summary>
        /// Gets the external trigger control - empty
        /// </summary>
        public IExternalTriggerControl ExternalTriggerControl {
            get { return ExternalTriggerControlEmpty.App; }
        }

        #region camera2


        /// <summary>
        /// Gets whether the camera has fast mode - always false for democam
        /// </summary>
        public ISmartHandler<bool> HasFastMode {
            get { return SmartHandler.AlwaysFalse; }
        }

        #endregion

        /// <summary>
        /// Gets or sets the camera speed
        /// </summary>
        public ISetableSmartHandler<CameraSpeed> CameraSpeed { get; private set; }
        #endregion
    }
}
