/*
 * Presents one fixed ICamera2 object whose handles stay the same while the camera behind them is
 * swapped. The constructor builds one holder per camera handle and part, plus four parts made
 * through the base class's AddHolder, then points those four at the empty camera. Set rewires
 * every holder to the matching handle of the given camera and re-applies the stored image trigger.
 * Set(null), or Clear, instead clears each holder and falls back to the empty camera's parts.
 * Calls such as TakeQuickImage and Disconnect go straight to the current camera, or do nothing
 * when none is set.
 */
using System;
using Ixsalin.Core;
using System.Linq.Expressions;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    public class Camera2Holder : BaseHolder, ICamera2
    {
        /// <summary>
        /// The camera currently forwarded to, or null after Clear or when built without one. Every
        /// pass-through method checks it before use.
        /// </summary>
        private ICamera2 camera;
        //all of these handles on the camera must be properties with updates


        public Camera2Holder(ICamera2 camera = null):
            base(false)
        {
            // Every holder field is created here and assigned nowhere else, so the properties
            // below return the same objects before and after any Set or Clear.
            deviceConnection = new DeviceConnectionHolder();

            // These are the values shown until a camera is set: status NotConnected, name "No
            // Camera", zero sizes, offsets and flags, and colour type Unknown.
            status = new SmartHandlerHolder<CameraStatus>(CameraStatus.NotConnected);
            exposureStartTime = new SmartHandlerHolder<DateTime>(DateTime.MinValue);
            // The end time starts one second after the start time. With no camera it reads
            // DateTime.MinValue plus one second, so end minus start is one second.
            exposureEndTime = new SmartHandlerHolder<DateTime>(exposureStartTime.Value.AddSeconds(1));
            downloadPercent = new SmartHandlerHolder<int>(0);
            fastModeFPS = new SmartHandlerHolder<double>();
            fastDroppedFrames = new SmartHandlerHolder<int>();
            name = new SmartHandlerHolder<string>("No Camera");
            serialNumber = new SmartHandlerHolder<string>(string.Empty);
            protocol = new SmartHandlerHolder<int>(0);
            nPixelsX = new SmartHandlerHolder<int>(0);
            nPixelsY = new SmartHandlerHolder<int>(0);
            pixelMicronsX = new SmartHandlerHolder<double>(0.0);
            pixelMicronsY = new SmartHandlerHolder<double>(0.0);
            ccdFlags = new SmartHandlerHolder<int>(0);
            cameraflags = new SmartHandlerHolder<int>(0);
            description = new SmartHandlerHolder<string>(string.Empty);
            manufacturer = new SmartHandlerHolder<string>(string.Empty);
            colourType = new SmartHandlerHolder<CameraColourType>(CameraColourType.Unknown);
            bayerOffsetX = new SmartHandlerHolder<int>(0);
            bayerOffsetY = new SmartHandlerHolder<int>(0);
            cameraFamily = new SmartHandlerHolder<ArtemisCameraFamily>();
            sensorName = new SmartHandlerHolder<ArtemisSensorName>();
            exposureMode = new SmartSettableHandlerHolder<CameraExposureMode>(CameraExposureMode.SingleImage);
            exposureTime = new SmartRangeTimeSpanHolder();
            binningMode = new SmartSettableHandlerHolder<BinningMode>(Ixsalin.Image.BinningMode.Normal);
            xBin = new SmartRangeIntHolder();
            yBin = new SmartRangeIntHolder();
            subframe = new SubframeHolder();
            colourMode = new SmartSettableHandlerHolder<CameraColourMode>(CameraColourMode.CameraDefault);
            gain = new SmartHandlerHolder<ushort?>();
            offset = new SmartHandlerHolder<ushort?>();
            filter = new SmartSettableHandlerHolder<ushort?>();
            setTemp = new SmartSettableHandlerHolder<double?>();
            ccdTemp = new SmartSettableHandlerHolder<double?>();
            startStopImage = new SmartToggleHolder();
            imageGenerated = new SmartFunctionHolder<IRawImage>();

            coolingControl = new CoolingControlHolder();

            // One holder per composite part; Set links each to the camera's part of the same kind.
            ampControl = new AmpControlHolder();
            cameraSpecificOptions = new CameraSpecificOptionsHolder();
            columnRepair = new CameraColumnRepairHolder();
            darkModeControl = new DarkModeControlHolder();
            eepDevice = new EEPDeviceHolder();
            filterWheel = new FilterWheelHolder();
            firmwareUpdoader = new FirmwareUploaderHolder();
            guidingControl = new GuiderControlHolder();
            overlappedExposureControl = new OverlappedExposureControlHolder();
            prechargeMonitor = new PrechargeMonitorHolder();
            voltageMonitor = new VoltageMonitorHolder();
            windowHeater = new WindowHeaterHolder();
            handlesSet = new SmartHandlerHolder<bool>(false);

            // These four parts have no field. AddHolder creates each one keyed by the property's
            // name, taken from the lambda. They change only through SetFrom, never through the
            // per-field calls in Set.
            ShutterControl = AddHolder<ICameraShutterControl>(Tools.GetPropertyName<ICameraShutterControl>(() => ShutterControl));
            CameraGain = AddHolder<ICameraGain>(Tools.GetPropertyName<ICameraGain>(() => this.CameraGain));
            PreviewModeControl = AddHolder<IPreviewModeControl>(Tools.GetPropertyName<IPreviewModeControl>(() => this.PreviewModeControl));
            ExternalTriggerControl = AddHolder<IExternalTriggerControl>(Tools.GetPropertyName<IExternalTriggerControl>(() => this.ExternalTriggerControl));
            // Until a camera is set, the generated holders show the empty camera's parts.
            SetFrom(Camera2s.Empty);
            // A camera given to the constructor is wired through the same Set path as a later
            // swap.
            if (camera != null) Set(camera);
        }

        /// <summary>
        /// Same as Set(null): the empty camera's parts are shown, and the holders drop their link
        /// to the old camera.
        /// </summary>
        public void Clear()
        {
            Set(null);
        }
        /// <summary>
        /// The generated parts are switched first, to the new camera or to the empty one when
        /// camera is null, and only then does the stored reference change.
        /// </summary>
        public void Set(ICamera2 camera)
        {
            SetFrom(camera ?? Camera2s.Empty);

            this.camera = camera;
            // With no camera, each listed holder is cleared and no camera method is called. The
            // stored trigger is kept for the next camera.
            if (camera == null)
            {
                deviceConnection.Clear();
                status.Clear();
                exposureStartTime.Clear();
                exposureEndTime.Clear();
                downloadPercent.Clear();
                fastModeFPS.Clear();
                fastDroppedFrames.Clear();
                name.Clear();
                serialNumber.Clear();
                protocol.Clear();
                nPixelsX.Clear();
                nPixelsY.Clear();
                pixelMicronsX.Clear();
                pixelMicronsY.Clear();
                ccdFlags.Clear();
                cameraflags.Clear();
                description.Clear();
                manufacturer.Clear();
                colourType.Clear();
                bayerOffsetX.Clear();
                bayerOffsetY.Clear();
                cameraFamily.Clear();
                sensorName.Clear();
                exposureMode.Clear();
                exposureTime.Clear();
                binningMode.Clear();
                xBin.Clear();
                yBin.Clear();
                subframe.Clear();
                colourMode.Clear();
                startStopImage.Clear();
                imageGenerated.Clear();
                ampControl.Clear();
                cameraSpecificOptions.Clear();
                columnRepair.Clear();
                coolingControl.Clear();
                darkModeControl.Clear();
                eepDevice.Clear();
                filterWheel.Clear();
                firmwareUpdoader.Clear();
                guidingControl.Clear();
                overlappedExposureControl.Clear();
                prechargeMonitor.Clear();
                voltageMonitor.Clear();
                windowHeater.Clear();
                filter.Clear();
                setTemp.Clear();
                ccdTemp.Clear();
                handlesSet.Clear();

                return;
            }
            // The scalar handles are linked with SetHandler. The ranges ExposureTime, XBin and
            // YBin and the WindowHeater part use SetFrom. The subframe and the other composite
            // parts use Set. Each call picks up the new camera's own handle object in place of the
            // old one.
            status.SetHandler(camera.Status);
            exposureStartTime.SetHandler(camera.ExposureStartTime);
            exposureEndTime.SetHandler(camera.ExposureEndTime);
            downloadPercent.SetHandler(camera.DownloadPercent);
            fastModeFPS.SetHandler(camera.FastModeFPS);
            fastDroppedFrames.SetHandler(camera.FastDroppedFrames);
            name.SetHandler(camera.Name);
            serialNumber.SetHandler(camera.SerialNumber);
            protocol.SetHandler(camera.Protocol);
            nPixelsX.SetHandler(camera.NmrPixelsX);
            nPixelsY.SetHandler(camera.NmrPixelsY);
            pixelMicronsX.SetHandler(camera.PixelMicronsX);
            pixelMicronsY.SetHandler(camera.PixelMicronsY);
            ccdFlags.SetHandler(camera.CCDFlags);
            cameraflags.SetHandler(camera.Cameraflags);
            description.SetHandler(camera.Description);
            manufacturer.SetHandler(camera.Manufacturer);
            colourType.SetHandler(camera.ColourType);
            bayerOffsetX.SetHandler(camera.BayerOffsetX);
            bayerOffsetY.SetHandler(camera.BayerOffsetY);
            cameraFamily.SetHandler(camera.CameraFamily);
            sensorName.SetHandler(camera.SensorName);
            exposureMode.SetHandler(camera.ExposureMode);
            exposureTime.SetFrom(camera.ExposureTime);
            binningMode.SetHandler(camera.BinningMode);
            xBin.SetFrom(camera.XBin);
            yBin.SetFrom(camera.YBin);
            subframe.Set(camera.Subframe);
            colourMode.SetHandler(camera.ColourMode);
            startStopImage.Set(camera.StartStopImage);
            imageGenerated.Set(camera.ImageGenerated);
            ampControl.Set(camera.Amplifier);
            cameraSpecificOptions.Set(camera.CameraSpecificOptions);
            columnRepair.Set(camera.ColumnRepair);
            coolingControl.Set(camera.CoolingControl);
            darkModeControl.Set(camera.DarkModeControl);
            eepDevice.Set(camera.EEPDevice);
            filterWheel.Set(camera.FilterWheel);
            firmwareUpdoader.Set(camera.FirmwareUploader);
            guidingControl.Set(camera.GuiderControl);
            overlappedExposureControl.Set(camera.OverlappedExposureControl);
            prechargeMonitor.Set(camera.PrechargeMonitor);
            voltageMonitor.Set(camera.VoltageMonitor);
            windowHeater.SetFrom(camera.WindowHeater);
            filter.SetHandler(camera.Filter);
            setTemp.SetHandler(camera.SetTemp);
            ccdTemp.SetHandler(camera.CCDTemp);
            // The trigger stored by SetImageTrigger is handed to each newly set camera. So a
            // trigger given before any camera existed, or given to an earlier camera, also reaches
            // this one. It is null if none was ever given.
            camera.SetImageTrigger(externalTrigger);

            // The connection and HandlesSet are linked last, after every other handle points at
            // the new camera.
            deviceConnection.Set(camera.Connection);
            handlesSet.SetHandler(camera.HandlesSet);
        }

        /// <summary>
        /// Gives null when no camera is set, the same result the empty camera gives for this call.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time)
        {
            if (camera != null)
            {
                return camera.TakeQuickImage(time);
            }
            return null;
        }

        /// <summary>
        /// Without a camera the pixel list is dropped; unlike the trigger, it is not kept for a
        /// camera set later.
        /// </summary>
        public void SetImagePixelList(IPixelListEditor pixels)
        {
            if (camera != null)
            {
                camera.SetImagePixelList(pixels);
            }
        }

        /// <summary>
        /// The trigger is stored even with no camera, so Set can pass it on to whichever camera
        /// comes next.
        /// </summary>
        public void SetImageTrigger(IImageTrigger trigger)
        {
            this.externalTrigger = trigger;
            if (camera != null)
            {
                camera.SetImageTrigger(trigger);
            }
        }

        /// <summary>
        /// Does nothing without a camera. Disconnecting does not change the stored reference, so a
        /// later Clear or Set is what drops the link.
        /// </summary>
        public void Disconnect()
        {
            if (camera != null)
            {
                camera.Disconnect();
            }
        }


        #region Handles decleration
        /// <summary>
        /// Each field below is linked by Set to the camera handle of the same meaning and reset by
        /// the null branch of Set.
        /// </summary>
        private DeviceConnectionHolder deviceConnection;
        private SmartHandlerHolder<CameraStatus> status;
        private SmartHandlerHolder<DateTime> exposureStartTime;
        private SmartHandlerHolder<DateTime> exposureEndTime;
        private SmartHandlerHolder<int> downloadPercent;
        private SmartHandlerHolder<double> fastModeFPS;
        private SmartHandlerHolder<int> fastDroppedFrames;
        private SmartHandlerHolder<string> name;
        private SmartHandlerHolder<string> serialNumber;
        private SmartHandlerHolder<int> protocol;
        private SmartHandlerHolder<int> nPixelsX;
        private SmartHandlerHolder<int> nPixelsY;
        private SmartHandlerHolder<double> pixelMicronsX;
        private SmartHandlerHolder<double> pixelMicronsY;
        private SmartHandlerHolder<int> ccdFlags;
        private SmartHandlerHolder<int> cameraflags;
        private SmartHandlerHolder<string> description;
        private SmartHandlerHolder<string> manufacturer;
        private SmartHandlerHolder<CameraColourType> colourType;
        private SmartHandlerHolder<int> bayerOffsetX;
        private SmartHandlerHolder<int> bayerOffsetY;
        private SmartHandlerHolder<ArtemisCameraFamily> cameraFamily;
        private SmartHandlerHolder<ArtemisSensorName> sensorName;
        private SmartSettableHandlerHolder<CameraExposureMode> exposureMode;
        private SmartRangeTimeSpanHolder exposureTime;
        private SmartSettableHandlerHolder<BinningMode> binningMode;
        private SmartRangeIntHolder xBin;
        private SmartRangeIntHolder yBin;
        private SubframeHolder subframe;
        private SmartSettableHandlerHolder<CameraColourMode> colourMode;
        private SmartHandlerHolder<ushort?> gain;
        private SmartHandlerHolder<ushort?> offset;
        private SmartSettableHandlerHolder<ushort?> filter;
        private SmartSettableHandlerHolder<double?> setTemp;
        private SmartSettableHandlerHolder<double?> ccdTemp;
        private SmartToggleHolder startStopImage;
        private SmartFunctionHolder<IRawImage> imageGenerated;

        private AmpControlHolder ampControl;
        private CameraSpecificOptionsHolder cameraSpecificOptions;
        private CameraColumnRepairHolder columnRepair;
        private CoolingControlHolder coolingControl;
        private DarkModeControlHolder darkModeControl;
        private EEPDeviceHolder eepDevice;
        private FilterWheelHolder filterWheel;
        private FirmwareUploaderHolder firmwareUpdoader;
        private GuiderControlHolder guidingControl;
        private OverlappedExposureControlHolder overlappedExposureControl;
        private PrechargeMonitorHolder prechargeMonitor;
        private VoltageMonitorHolder voltageMonitor;
        private WindowHeaterHolder windowHeater;
        private SmartHandlerHolder<bool> handlesSet;

        /// <summary>
        /// The last trigger passed to SetImageTrigger. It is read only in Set and left untouched by
        /// Clear.
        /// </summary>
        private IImageTrigger externalTrigger;
        #endregion

        #region IExposureParams2
        /// <summary>
        /// Each property in this region returns its holder field, so a caller can keep the returned
        /// object across camera changes and still read this holder.
        /// </summary>
        public ISmartHandler<CameraStatus> Status { get { return status; } }

        public ISmartHandler<DateTime> ExposureStartTime { get { return exposureStartTime; } }

        public ISmartHandler<DateTime> ExposureEndTime { get { return exposureEndTime; } }

        public ISmartHandler<int> DownloadPercent { get { return downloadPercent; } }

        public ISmartHandler<double> FastModeFPS { get { return fastModeFPS; } }

        public ISmartHandler<int> FastDroppedFrames { get { return fastDroppedFrames; } }
        
        public ISmartHandler<string> Name { get { return name; } }

        public ISmartHandler<string> SerialNumber { get { return serialNumber; } }

        public ISmartHandler<int> Protocol { get { return protocol; } }

        public ISmartHandler<int> NmrPixelsX { get { return nPixelsX; } }

        public ISmartHandler<int> NmrPixelsY { get { return nPixelsY; } }

        public ISmartHandler<double> PixelMicronsX { get { return pixelMicronsX; } }

        public ISmartHandler<double> PixelMicronsY { get { return pixelMicronsY; } }

        public ISmartHandler<int> CCDFlags { get { return ccdFlags; } }

        public ISmartHandler<int> Cameraflags { get { return cameraflags; } }

        public ISmartHandler<string> Description { get { return description; } }

        public ISmartHandler<string> Manufacturer { get { return manufacturer; } }

        public ISmartHandler<CameraColourType> ColourType { get { return colourType; } }

        public ISmartHandler<int> BayerOffsetX { get { return bayerOffsetX; } }

        public ISmartHandler<int> BayerOffsetY { get { return bayerOffsetY; } }

        public ISmartHandler<ArtemisCameraFamily> CameraFamily { get { return cameraFamily; } }

        public ISmartHandler<ArtemisSensorName> SensorName { get { return sensorName; } }

        public ISetableSmartHandler<CameraExposureMode> ExposureMode { get { return exposureMode; } }

        public ISmartRangeTimeSpan ExposureTime { get { return exposureTime; } }

        public ISetableSmartHandler<BinningMode> BinningMode { get { return binningMode; } }

        public ISmartRangeInt XBin { get { return xBin; } }

        public ISmartRangeInt YBin { get { return yBin; } }

        public ISubframe Subframe { get { return subframe; } }

        public ISetableSmartHandler<CameraColourMode> ColourMode { get { return colourMode; } }

        public ISmartHandler<ushort?> Gain { get { return gain; } }

        public ISmartHandler<ushort?> Offset { get { return offset; } }

        public ISetableSmartHandler<ushort?> Filter { get { return filter; } }

        public ISetableSmartHandler<double?> SetTemp { get { return setTemp; } }

        public ISetableSmartHandler<double?> CCDTemp { get { return ccdTemp; } }

        public ISmartToggle StartStopImage { get { return startStopImage; } }

        public ISmartFunction<IRawImage> ImageGenerated { get { return imageGenerated; } }

        public IDeviceConnection Connection
        {
            get { return deviceConnection; }
        }
        #endregion

        public IAmpControl Amplifier { get { return ampControl; } }

        public ICameraSpecificOptions CameraSpecificOptions { get { return cameraSpecificOptions; } }

        /// <summary>
        /// CameraGain, PreviewModeControl, ExternalTriggerControl and ShutterControl are assigned
        /// once, from AddHolder in the constructor. Their private setters are used only there.
        /// </summary>
        public ICameraGain CameraGain { get; private set; }

        public ICameraColumnRepair ColumnRepair { get { return columnRepair; } }

        public ICoolingControl CoolingControl { get { return coolingControl; } }
        public IDarkModeControl DarkModeControl { get { return darkModeControl; } }

        public IEEPDevice EEPDevice { get { return eepDevice; } }

        public IFilterWheel FilterWheel { get { return filterWheel; } }

        public IFirmwareUploader FirmwareUploader { get { return firmwareUpdoader; } }

        public IGuiderControl GuiderControl { get { return guidingControl; } }
        public IOverlappedExposureControl OverlappedExposureControl { get { return overlappedExposureControl; } }
        public IPreviewModeControl PreviewModeControl { get; private set; }
        public IExternalTriggerControl ExternalTriggerControl { get; private set; }
        public IPrechargeMonitor PrechargeMonitor { get { return prechargeMonitor; } }

        public ICameraShutterControl ShutterControl { get; private set; }

        public IVoltageMonitor VoltageMonitor { get { return voltageMonitor; } }

        public IWindowHeater WindowHeater { get { return windowHeater; } }
        /// <summary>
        /// Starts as false before any camera is set.
        /// </summary>
        public ISmartHandler<bool> HandlesSet { get { return handlesSet; } }
    }

}
