/*
 * Creates and wires the imaging devices and the image pipeline behind one connection. Each new
 * camera image goes to the image processor. The processor's output is passed to the autofocuser
 * and autoguider as their latest image, and it also feeds the image filter on which the histogram
 * is built. Connecting turns on the camera, filter wheel, focuser and guider, then reports either
 * success or a combined failure message; disconnecting turns all four off. The camera's Filter
 * value is kept in step with the filter wheel's connection and position.
 */
using System;
using System.Text;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImagerManager : BaseListener, IImagerManager, IImager
    {
        /// <summary>
        /// Built with Connect and Disconnect as callbacks, and exposed only through the
        /// IDeviceConnection interface.
        /// </summary>
        private DeviceConnection connection;
        public IDeviceConnection Connection { get { return connection; } }

        public IDeviceManagerCamera CameraManager { get; private set; }
        public IFilterWheelManager FilterWheelManager { get; private set; }
        public IFocuserManager FocuserManager { get; private set; }
        public IGuiderControlManager GuiderManager { get; private set; }

        /// <summary>
        /// These properties read through the managers on each access, while the listeners in the
        /// constructor bind to the objects present at construction.
        /// </summary>
        public ICamera2 Camera { get { return CameraManager.Camera; } }
        public IFilterWheel FilterWheel { get { return FilterWheelManager.FilterWheel; } }
        public IFocuser Focuser { get { return FocuserManager.Focuser; } }
        public IAutoFocuser AutoFocuser { get { return autoFocuser; } }
        public IGuiderControl Guider { get { return GuiderManager.GuideControl; } }
        public IAutoGuider AutoGuider { get { return autoGuider; } }
        public IImageAutoSaver AutoSaver { get; private set; }
        public IImageFilter ImageFilter { get { return imageFilter; } }
        public IImageHistogram ImageHistogram { get; private set; }
        public ISequenceManager SequenceManager { get; private set; }
        public ISequencer2 Sequencer { get; private set; }
        public IExposureSettings ExposureSettings { get { return exposureSettings; } }
        public IImageSettings ImageSettings { get { return imageSettings; } }
        public IImageControlSettings ImageControlSettings { get { return imageControlSettings; } }

        private ExposureSettings exposureSettings;
        private ImageControlSettings imageControlSettings;

        private AutoFocuser autoFocuser;
        private AutoGuider autoGuider;
        private ImageFilter imageFilter;
        private ImageProcessor imageProcessor;
        private ImageSettings imageSettings;

        public ImagerManager(ITimingHelper timing,
            IArtemisDLL dll,
            string dataDir,
            string settingsDir,
            string appName,
            IComponentFactory componentFactory,
            IOSHelperImage osHelper,
            IIxsalinMemoryMappedFileFactory mmfFactory,
            ICamera2 mainImager = null)
        {
            // Construction order matters: the filter wheel and guider managers take the camera
            // manager's camera, the autofocuser needs the focuser manager, and the sequencer needs
            // the filter wheel and the sequence manager, so each of these must exist first.
            this.connection = new DeviceConnection(Connect, Disconnect);

            // One writer instance is shared by the camera manager and the auto saver.
            FastModeStreamWriter fastModeFileWriter = AddChild(new FastModeStreamWriter(timing, dataDir));
            this.CameraManager = AddChild(new DeviceManagerCamera(timing, settingsDir, dll, false, fastModeFileWriter));
            this.FilterWheelManager = AddChild(new FilterWheelManager(timing, settingsDir, dll, this.CameraManager.Camera));
            this.FocuserManager = AddChild(componentFactory.CreateFocuserManager(timing, settingsDir));
            this.GuiderManager = AddChild(componentFactory.CreateGuiderControlManager(timing, this.CameraManager.Camera, settingsDir));
            this.autoFocuser = AddChild(new AutoFocuser(timing, settingsDir, this.FocuserManager.Focuser, this.Camera, mmfFactory));
            this.autoGuider = AddChild(new AutoGuider(timing, settingsDir, this.Camera, this.GuiderManager.GuideControl, mainImager));

            this.AutoSaver = AddChild(new ImageAutoSaver(timing, this.Camera, settingsDir, appName, fastModeFileWriter));
            this.imageProcessor = AddChild(new ImageProcessor(timing, new AutoSaverBase(), mmfFactory));
            this.imageFilter = AddChild(new ImageFilter(timing, osHelper, null, mmfFactory, BitmapType.WritableBitmap));
            this.ImageHistogram = new ImageHistogram(this.imageFilter);
            this.SequenceManager = AddChild(new SequenceManager(settingsDir));
            this.Sequencer = AddChild(new Sequencer2(timing, this.Camera, this.FilterWheel, this.SequenceManager.Sequence));

            // The settings act on the image filter's filters and start with auto-range on, using
            // the Medium calculator.
            this.imageSettings = new ImageSettings(this.imageFilter.Filters);
            imageSettings.AutoRange.Value = true;
            imageSettings.AutoRangeType.Value = AutoRangeCalculatorType.Medium;

            // Camera images pass through the processor; both listeners below react to the
            // processor's output, not to the raw camera image.
            AddListen(this.Camera.ImageGenerated, image => { this.imageProcessor.Update(image); });
            AddListen(this.imageProcessor.Image, image => { OnImageProcessed(image); }, false);
            AddListen(this.imageProcessor.Image, image => { this.imageFilter.Update(image); }, false);

            this.exposureSettings = new ExposureSettings(this.Camera);
            this.exposureSettings.UseExtraLongExposure.Value = true;
            this.imageControlSettings = new ImageControlSettings();

            // A connection change of the camera or the wheel, or a move of the wheel, reruns
            // AssertCameraFilter.
            AddListen(this.Camera.Connection.IsConnected, AssertCameraFilter, false);
            AddListen(this.FilterWheel.Connection.IsConnected, AssertCameraFilter, false);
            AddListen(this.FilterWheel.Position, AssertCameraFilter, false);
        }

        private void Connect()
        {
            IDeviceConnection cameraConnection = this.Camera.Connection;
            IDeviceConnection filterWheelConnection = this.FilterWheel.Connection;
            IDeviceConnection focuserConnection = this.Focuser.Connection;
            IDeviceConnection guiderConnection = this.Guider.Connection;

            // any specific one should be done before this
            this.CameraManager.ConnectDisconnectToggle.DoOn();
            this.FilterWheelManager.ConnectDisconnectToggle.DoOn();
            focuserConnection.ConnectToggle.DoOn();
            guiderConnection.ConnectToggle.DoOn();

            // The single & operators evaluate the camera, filter wheel and focuser checks every
            // time, and && then skips GuiderIsOK if any of them failed. For example, a camera
            // failure still runs the wheel and focuser checks and returns false without the guider
            // check.
            if (CameraIsOK()
                & FilterWheelIsOK()
                & FocuserIsOK()
                && GuiderIsOK())
                this.connection.SetConnected();
            else
            {
                // Each device whose CheckConnected returns false adds its message as one line of
                // the failure text.
                StringBuilder sb = new StringBuilder();
                string message;
                if (!cameraConnection.CheckConnected("Camera", out message))
                    sb.AppendLine(message);
                if (!filterWheelConnection.CheckConnected("Filterwheel", out message))
                    sb.AppendLine(message);
                if (!focuserConnection.CheckConnected("Focuser", out message))
                    sb.AppendLine(message);
                if (!guiderConnection.CheckConnected("Guider", out message))
                    sb.AppendLine(message);
                this.connection.SetFailedToConnect(sb.ToString());
            }
        }

        private void Disconnect()
        {
            // All four devices are switched off without checking their state, and the manager is
            // marked disconnected afterwards.
            this.CameraManager.ConnectDisconnectToggle.DoOff();
            this.FilterWheelManager.ConnectDisconnectToggle.DoOff();
            this.FocuserManager.Focuser.Connection.ConnectToggle.DoOff();
            this.GuiderManager.GuideControl.Connection.ConnectToggle.DoOff();

            this.connection.SetDisconnected();
        }

        private bool CameraIsOK()
        {
            // A camera named "No Camera" counts as OK without a connection check.
            if (Camera.Name.Value == "No Camera")
                return true;

            return CameraManager.Camera.Connection.IsConnected();
        }

        private bool FilterWheelIsOK()
        {
            FilterWheelSource type = this.FilterWheelManager.Type.Value;
            // A source or type of None counts as OK; the focuser and guider checks below follow
            // the same pattern.
            if (type == FilterWheelSource.None)
                return true;

            return FilterWheel.Connection.IsConnected();
        }

        private bool FocuserIsOK()
        {
            FocuserType type = this.FocuserManager.Type.Value;
            if (type == FocuserType.None)
                return true;

            return Focuser.IsConnected();
        }

        private bool GuiderIsOK()
        {
            GuiderControlSource type = this.GuiderManager.Type.Value;
            if (type == GuiderControlSource.None)
                return true;

            return Guider.Connection.IsConnected();
        }

        private void OnImageProcessed(IImage image)
        {
            // Both consumers receive the same processed image instance.
            this.autoFocuser.SetLatestImage(image);
            this.autoGuider.SetLatestImage(image);
        }

        /// <summary>
        /// Without a connected wheel, the camera's filter is cleared to null; otherwise the wheel
        /// position is cast to UInt16, so position 3 becomes filter 3.
        /// </summary>
        private void AssertCameraFilter()
        {
            // always make sure the filter position is correct
            if (!FilterWheel.Connection.IsConnected())
                Camera.Filter.Value = null;
            else Camera.Filter.Value = (UInt16)FilterWheel.Position.Value;
        }
    }
}
