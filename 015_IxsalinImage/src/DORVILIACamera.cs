/*
 * Runs a camera through the native calls on the dll field by polling a status state machine. The
 * constructor builds the sub-controls, tries to connect, and registers OnCycle as repeated work.
 * Each OnCycle call advances one step: Connecting retries RefreshConnected, WaitingToStartExposure
 * calls DoStartImage once the camera is idle, TakingImage waits for the exposure to end and then
 * polls readiness, and DownloadingImage reads the pixels and fires the image. StartImage and
 * StopImage form the start/stop toggle, and OnFastImage receives fast-readout frames from the
 * native side. All native calls share the handle field, and zero there means no camera is held.
 */
using System;
using System.Text;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACamera : Camera2Base, ICamera2, ICameraDetails2, IExposureParams2
    {
        /// <summary>
        /// Native camera handle passed to every dll call. RefreshConnected and Disconnect return
        /// early on zero, and Disconnect sets it back to zero after releasing it.
        /// </summary>
        private uint handle;
        private ITimingHelper timing;
        private Core.DORVILIA.IQSIDLL dll;

        /// <summary>
        /// Toggle whose on action is StartImage and whose off action is StopImage. It is set off
        /// again after a single image completes.
        /// </summary>
        private Core.ThreadSafeSmartToggle startStopImage;
        /// <summary>
        /// Mirrors the DLL's answer to whether readout speed can be set. It is read first in the
        /// constructor and read again once RefreshConnected succeeds.
        /// </summary>
        private Core.SmartHandler<Boolean> hasFastMode;
        private ExposureParams2 currentImageParams;


        private DORVILIACameraGain cameraGain;
        private CameraColumnRepairEmpty columnRepair;
        private DORVILIACameraSpecificOptions cameraSpecificOptions;

        private DORVILIACoolingControl coolingControl;
        private DORVILIADarkModeControl darkModeControl;
        private EEPDeviceEmpty eepDevice;
        private DORVILIAInternalFilterWheel filterWheel;
        private FirmwareUploaderEmpty firmwareUploader;
        private DORVILIAGuiderControl guiderControl;
        private CameraHotPixelsEmpty hotPixels;
        private OverlappedExposureControlEmpty overlappedExposureControl;
        private PrechargeMonitorEmpty prechargeMonitor;
        private PreviewControlEmpty previewModeControl;
        private ExternalTriggerControlEmpty externalTriggerControl;
        private DORVILIACameraShutterControl shutterControl;
        private WindowHeaterEmpty windowHeater;


        /// <summary>
        /// Holding the delegate in a field keeps it reachable while the native side holds it. A
        /// delegate referenced only by native code can be collected.
        /// </summary>
        private Ixsalin.Core.DORVILIA.QSIPInvoke.DORVILIACallback callback;
        /// <summary>
        /// Collects frames delivered to OnFastImage. The TakingImage case pulls finished images
        /// from it with CreateImage.
        /// </summary>
        private CameraFastModeImageManager fmim;
        /// <summary>
        /// Passed by ref to CreateImage on every fast-readout poll.
        /// </summary>
        private FastImageInfo fii;

        /// <summary>
        /// Stopped by StopImage when an exposure is aborted while fast readout is selected.
        /// </summary>
        private IFastModeStreamWriter fmsw;

        /// <summary>
        /// Initializes a new instance of the <see cref="DORVILIACamera"/> class.
        /// </summary>
        /// <param name="timing">The timing.</param>
        /// <param name="handle">The handle.</param>
        /// <param name="dll">The DLL.</param>
        public DORVILIACamera(ITimingHelper timing, uint handle, Core.DORVILIA.IQSIDLL dll, IFastModeStreamWriter fmsw) : base(timing)
        {
            this.handle = handle;
            this.timing = timing;
            this.dll = dll;

            Boolean canSetReadoutSpeed;
            // Queried before any connection check, so the value may not be meaningful yet.
            // RefreshConnected overwrites it after connecting.
            dll.GetCanSetReadoutSpeed(handle, out canSetReadoutSpeed);
            this.hasFastMode = new Core.SmartHandler<Boolean>(canSetReadoutSpeed);

            this.callback = new Core.DORVILIA.QSIPInvoke.DORVILIACallback(this.OnFastImage);
            this.fmim = new CameraFastModeImageManager(null);

            this.startStopImage = new Core.ThreadSafeSmartToggle(this.timing,
                this.StartImage, "Start Image",
                this.StopImage, "Stop Image"
                );

            this.currentImageParams = new ExposureParams2();

            this.cameraGain = new DORVILIACameraGain(this.dll);
            this.columnRepair = new CameraColumnRepairEmpty();
            this.cameraSpecificOptions = new DORVILIACameraSpecificOptions(this.dll);




            // Only the cooling control and the filter wheel are registered with AddChild. The
            // other sub-controls are simply held and returned by the properties below.
            this.coolingControl = this.AddChild<DORVILIACoolingControl>(new DORVILIACoolingControl(this.timing, this.dll));

            this.darkModeControl = new DORVILIADarkModeControl(this.dll);
            this.eepDevice = new EEPDeviceEmpty();
            this.filterWheel = this.AddChild<DORVILIAInternalFilterWheel>(new DORVILIAInternalFilterWheel(this.timing, this.dll));
            this.firmwareUploader = new FirmwareUploaderEmpty();
            this.guiderControl = new DORVILIAGuiderControl(this.dll);
            this.hotPixels = new CameraHotPixelsEmpty();
            this.overlappedExposureControl = new OverlappedExposureControlEmpty();
            this.prechargeMonitor = new PrechargeMonitorEmpty();
            this.previewModeControl = new PreviewControlEmpty();
            this.externalTriggerControl = new ExternalTriggerControlEmpty();
            this.shutterControl = new DORVILIACameraShutterControl(this.dll);
            this.windowHeater = new WindowHeaterEmpty();

            this.fmim = new CameraFastModeImageManager(fmsw);
            this.fmsw = fmsw;

            // The status starts as Connecting. If RefreshConnected cannot connect now, the status
            // stays there and every OnCycle call tries again.
            this.manufacturer.Value = "DORVILIA";
            this.name.Value = "Connecting";
            this.status.Value = CameraStatus.Connecting;

            this.RefreshConnected();

            // All status transitions after construction happen in OnCycle, which runs as repeated
            // work.
            this.AddRepeat(this.OnCycle, "DORVILIACamera-Cycle");
        }

        /// <summary>
        /// Does at most one state step per call. Every case either returns to wait or moves status
        /// forward, so one exposure takes several cycles.
        /// </summary>
        private unsafe void OnCycle()
        {
            Int32 x;
            Int32 y;
            Int32 w;
            Int32 h;
            Int32 binx;
            Int32 biny;
            Double pixelx, pixely;
            Int32 filterWheelPosition;
            Double ccdTemperature, ccdTemperatureSetpoint;

            IPixelListEditor pixelList;
            ImageDetails imgDetails;
            IBinningInfo binDetails;
            // The status is read once, so a change made during this call is only acted on in the
            // next cycle.
            CameraStatus st = this.status.Value;
            switch (st)
            {
                default:
                    break;
                case CameraStatus.NotConnected:
                case CameraStatus.ConnectFailed:
                case CameraStatus.Standby:
                    break;
                case CameraStatus.Connecting:
                    this.RefreshConnected();
                    break;
                case CameraStatus.WaitingToStartExposure:
                    Core.Performance.App.Start(IxsalinImagePerformanceSections.DORVILIA_WaitToStart);
                    // When an external trigger is present and cannot take an image, the camera
                    // stays in WaitingToStartExposure and is checked again next cycle.
                    if (this.externalTrigger != null && this.externalTrigger.CanTakeImage.Value == false)
                    {
                        break;
                    }
                    Core.DORVILIA.DORVILIA_CameraState camState;
                    this.dll.GetCameraState(this.handle, out camState);
                    // The exposure is only started when the camera reports idle. In any other
                    // state it waits and retries next cycle.
                    if (camState == Core.DORVILIA.DORVILIA_CameraState.DORVILIA_CAMERA_IDLE)
                    {
                        DebugReporter.WriteMessage("Take Image!!");
                       
                        this.DoStartImage();
                    }
                    else
                    {
                        DebugReporter.WriteMessage(string.Empty);
                    }
                    
                    Core.Performance.App.Stop(IxsalinImagePerformanceSections.DORVILIA_WaitToStart);
                    break;
                case CameraStatus.TakingImage:
                    // No readiness polling happens until the end time set by DoStartImage has
                    // passed. For example, a 30 s exposure started at t is first polled at t+30 s.
                    if (this.timing.GetTime() < this.exposureEndTime.Value)
                    {
                        DebugReporter.WriteMessage("Exposing!!");
                        break;
                    }
                    Boolean imageReady;
                    if (this.cameraSpecificOptions.DORVILIAReadoutSpeed.Value.Value == Core.DORVILIA.DORVILIA_ReadoutSpeed.DORVILIA_READOUT_FAST)
                    {
                        //the faster readout speed, which is only available on some models, does not use the DORVILIAIsImageReady function
                        //instead, the incoming data stream is constantly monitored with an internal subroutine called whenever a new image is available.
                        if (this.Name.Value.Contains("726") || this.Name.Value.Contains("760"))
                        {
                            DebugReporter.WriteMessage("Downloading!!");
                            // When CreateImage returns null, status stays TakingImage and the next
                            // cycle tries again. When it returns an image, the start and end times
                            // are reset, so the next image is awaited for another full exposure
                            // without leaving TakingImage.
                            IRawImage image = this.fmim.CreateImage(ref fii);
                            if (image != null)
                            {
                                this.exposureStartTime.Value = this.timing.GetTime();
                                this.exposureEndTime.Value = this.exposureStartTime.Value + this.ExposureTime.Value.Value;
                                this.FireImageGenerated(image);
                            }
                            break;
                        }
                    }
                    // A false return from the call itself, as opposed to a not-ready answer, moves
                    // the camera to Failed.
                    if (this.dll.GetImageReady(handle, out imageReady) == false)
                    {
                        this.status.Value = CameraStatus.Failed;
                        break;
                    }
                    if (imageReady == false)
                    {
                        DebugReporter.WriteMessage("Image Not Ready!!");

                        Core.DORVILIA.DORVILIA_CameraState camState2;
                        this.dll.GetCameraState(this.handle, out camState2);

                        // The image is not ready yet, but if the camera already reports
                        // downloading, the status still moves on. Otherwise the camera waits
                        // another cycle.
                        if (camState2 == Core.DORVILIA.DORVILIA_CameraState.DORVILIA_CAMERA_DOWNLOADING)
                        {
                            DebugReporter.WriteMessage("Downloading!!");
                            this.status.Value = CameraStatus.DownloadingImage;
                        }
                    }
                    else
                    {
                        this.status.Value = CameraStatus.DownloadingImage;
                        DebugReporter.WriteMessage("Image Ready!!");
                       
                    }
                    break;

                case CameraStatus.DownloadingImage:
                    // The pixel sizes and CCD temperature are passed by ref, so they need values
                    // before the calls.
                    x = y = w = h = binx = biny = 0;
                    pixelx = pixely = ccdTemperature = ccdTemperatureSetpoint = 0.0;

                    this.dll.GetImageStartX(this.handle, out x);
                    this.dll.GetImageStartY(this.handle, out y);
                    this.dll.GetImageNumX(this.handle, out w);
                    this.dll.GetImageNumY(this.handle, out h);
                    this.dll.GetBinX(this.handle, out binx);
                    this.dll.GetBinY(this.handle, out biny);
                    this.dll.GetPixelSizeX(this.handle, ref pixelx);
                    this.dll.GetPixelSizeY(this.handle, ref pixely);
                    this.dll.GetFilterWheelPosition(this.handle, out filterWheelPosition);
                    this.dll.GetCCDTemperature(handle, ref ccdTemperature);
                    this.dll.GetCCDTemperatureSetpoint(handle, out ccdTemperatureSetpoint);

                    // Picks the buffer in order of preference: the image pixel list, then the
                    // camera pixel list, then a new w×h list. SetPixels then sizes whichever one
                    // was chosen to w×h.
                    pixelList = null;
                    if (this.imagePixelList != null)
                    {
                        pixelList = this.imagePixelList;
                    }
                    else if (this.cameraPixelList != null)
                    {
                        pixelList = this.cameraPixelList;
                    }
                    else
                    {
                        pixelList = new PixelList(w, h);
                    }
                    pixelList.SetPixels(w, h);
                    // The pointer is only valid inside this using block. ReadImage writes w*h
                    // pixels through it.
                    using (var ptr = pixelList.CreatePixelPointer())
                    {
                        dll.ReadImage(handle, ptr.Pointer, w * h);
                    }

                    // The start position is multiplied by the binning to give unbinned
                    // coordinates, e.g. start 50 with bin 2 becomes 100. The timestamp is the time
                    // of readout, not the exposure start.
                    imgDetails = new ImageDetails(
                        x * binx, y * biny,
                        w, h,
                        binx, biny,
                        pixelx, pixely,
                        this.ExposureTime.Value.Value,
                        this.timing.GetTime(),
                        0, 0, null, null,
                        (ushort)filterWheelPosition,
                        ccdTemperatureSetpoint,
                        ccdTemperature
                    );

                    //the binning info given is totally irrelavent
                    binDetails = BinningInfo.Standard;

                    this.FireImageGenerated(RawImage.CreateMono(
                        imgDetails, pixelList, binDetails, null));
                    // SingleImage returns to Standby and clears the toggle. LiveStream goes back
                    // to waiting, so the next exposure starts on a later cycle. Any other mode
                    // leaves the status as it is.
                    switch (this.exposureMode.Value)
                    {
                        default:
                            break;
                        case CameraExposureMode.SingleImage:
                            this.status.Value = CameraStatus.Standby;
                            this.startStopImage.SetIsOn(false);
                            break;
                        case CameraExposureMode.LiveStream:
                            this.status.Value = CameraStatus.WaitingToStartExposure;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks the DLL for the connection state, then loads identity, sensor geometry and
        /// capabilities, and hands the handle to each sub-control. It ends in Standby with
        /// handlesSet true. A failure reading the model name, serial number or description
        /// disconnects and sets ConnectFailed.
        /// </summary>
        private void RefreshConnected()
        {
            if (this.handle == 0)
            {
                DebugReporter.WriteMessage("Handle == 0");
                return;
            }
            // Prevents a second load of the camera details once connected.
            if (this.deviceConnection.IsConnected())
            {
                DebugReporter.WriteMessage("Already Connected");
                return;
            }
            Boolean connected = false;
            this.dll.GetConnectedState(this.handle, ref connected);
            if (connected)
            {
                this.deviceConnection.SetConnected();
            }
            else
            {
                this.deviceConnection.SetFailedToConnect(String.Empty);
            }
            // When not connected, the status is left unchanged, so a Connecting camera is retried
            // on the next cycle.
            if (!this.deviceConnection.IsConnected())
            {
                return;
            }
            String modName;
            if (this.dll.GetModelName(handle, out modName, 68))
            {
                this.name.Value = modName;
            }
            else
            {
                // Disconnect zeroes the handle, so later calls return at the first check.
                // ConnectFailed is a state in which OnCycle does nothing.
                this.Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }

            String serialNum;
            if (this.dll.GetSerialNumber(handle, out serialNum, 16))
            {
                this.serialNumber.Value = serialNum;
            }
            else
            {
                this.Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }
            Double pixelSizeX = 0;
            Double pixelSizeY = 0;
            this.dll.GetPixelSizeX(handle, ref pixelSizeX);
            this.dll.GetPixelSizeY(handle, ref pixelSizeY);

            Int32 imageSizeX;
            this.dll.GetImageSizeX(handle, out imageSizeX);
            Int32 imageSizeY;
            this.dll.GetImageSizeY(handle, out imageSizeY);
            StringBuilder descr = new StringBuilder(68);
            if (this.dll.GetDescription(handle, ref descr, 68))
            {
                // Limits the subframe to the full sensor size reported by the DLL.
                this.subframe.SetCamera(imageSizeX, imageSizeY);

                this.protocol.Value = 0; //some protocol that we dont know!
                this.nPixelsX.Value = imageSizeX; //set on the what the camera is fixed at for image size!
                this.nPixelsY.Value = imageSizeY;
                this.pixelMicronsX.Value = pixelSizeX;
                this.pixelMicronsY.Value = pixelSizeY;
                this.ccdFlags.Value = 0;
                this.cameraflags.Value = 0;
                this.description.Value = descr.ToString();
                this.manufacturer.Value = "DORVILIA";
            }
            else
            {
                this.Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }

            this.colourType.Value = CameraColourType.Mono;

            Boolean canSetReadoutSpeed;
            this.dll.GetCanSetReadoutSpeed(handle, out canSetReadoutSpeed);
            this.hasFastMode.Value = canSetReadoutSpeed;

            this.cameraGain.SetHandle(this.handle);
            this.coolingControl.SetHandle(this.handle);

            // This must run before the dark-mode control is set up, because that step reads
            // HasShutterControl, which is only filled in here.
            shutterControl.SetHandle(this.handle);
            this.darkModeControl.SetHandle(this.handle, this.shutterControl.HasShutterControl.Value);

            Int32 xBin;
            this.dll.GetMaxBinX(handle, out xBin);
            Int32 yBin;
            this.dll.GetMaxBinY(handle, out yBin);

            // The binning ranges start at 1 and are bounded by the maximum binning the DLL reports
            // for each axis.
            this.xBin.SetFrom(SmartRangeInt.CreateLinear(1, xBin, 1, 1));
            this.yBin.SetFrom(SmartRangeInt.CreateLinear(1, yBin, 1, 1));

            Boolean hasFilterWheel;
            this.dll.GetHasFilterWheel(handle, out hasFilterWheel);
            // The filter wheel is only configured when the DLL reports that one is present.
            if (hasFilterWheel)
            {
                this.filterWheel.Set(this.handle, this.name.Value, this.serialNumber.Value, true);
            }

            Boolean canGuide;
            dll.GetCanPulseGuide(handle, out canGuide);
            this.guiderControl.SetHandle(this.handle, canGuide);
            this.cameraSpecificOptions.SetHandle(this.handle);

            // Registers OnFastImage with the native driver so fast-readout frames reach it. The
            // delegate is stored in the field first so that it stays referenced.
            this.callback = new Core.DORVILIA.QSIPInvoke.DORVILIACallback(this.OnFastImage);
            dll.SetCallback(handle, callback);

            // Set only after every sub-control has received the handle.
            this.handlesSet.Value = true;
            this.status.Value = CameraStatus.Standby;
        }

        /// <summary>
        /// Only moves the camera to WaitingToStartExposure. The exposure itself starts in OnCycle
        /// once the camera is idle and any trigger allows it.
        /// </summary>
        private void StartImage()
        {
            Console.WriteLine("Start Image");
            DebugReporter.WriteMessage("Start Image");
            this.status.Value = CameraStatus.WaitingToStartExposure;

        }

        /// <summary>
        /// Applies binning and subframe, starts the exposure, records its start and end times, and
        /// moves to TakingImage. The TakingImage case relies on those times.
        /// </summary>
        private void DoStartImage()
        {
            Performance.App.Start(IxsalinImagePerformanceSections.DORVILIA_DoStartImage);
            Core.DORVILIA.IQSIDLLExtender.Bin(this.dll, handle, XBin.Value.Value, YBin.Value.Value);
            // Subframe values are held in unbinned pixels and divided by the binning with integer
            // division. For example, X 101 and width 500 with bin 2 become 50 and 250.
            Core.DORVILIA.IQSIDLLExtender.Subframe(this.dll, handle,
                this.Subframe.X.Value.Value / this.XBin.Value.Value,
                this.Subframe.Y.Value.Value / this.YBin.Value.Value,
                this.Subframe.Width.Value.Value / this.XBin.Value.Value,
                this.Subframe.Height.Value.Value / this.YBin.Value.Value);
            // Binning is applied again after the subframe. For a colour sensor in colour binning
            // mode, this call sets 1×1 instead of the requested binning.
            switch (this.binningMode.Value)
            {
                case Ixsalin.Image.BinningMode.Normal:
                    Core.DORVILIA.IQSIDLLExtender.Bin(this.dll, handle, XBin.Value.Value, YBin.Value.Value);
                    break;
                case Ixsalin.Image.BinningMode.Colour:
                    if (this.ColourType.Value == CameraColourType.Colour)
                    {
                        Core.DORVILIA.IQSIDLLExtender.Bin(this.dll, handle, 1, 1);
                    }
                    else
                    {
                        Core.DORVILIA.IQSIDLLExtender.Bin(this.dll, handle, XBin.Value.Value, YBin.Value.Value);
                    }
                    break;
            }
            // The third argument is the negation of the dark-mode flag, so dark mode passes false.
            this.dll.StartExposure(handle, this.ExposureTime.Value.Value.TotalSeconds, !this.DarkModeControl.DarkMode.Value);

            // The end time is the start time plus the exposure time. OnCycle uses it to delay
            // polling, and so does the fast path when it restarts timing.
            this.exposureStartTime.Value = this.timing.GetTime();
            this.exposureEndTime.Value = this.exposureStartTime.Value + this.ExposureTime.Value.Value;
            
            this.status.Value = CameraStatus.TakingImage;

            Performance.App.Stop(IxsalinImagePerformanceSections.DORVILIA_DoStartImage);
        }
        /// <summary>
        /// Aborts any exposure and returns to Standby. At fast readout speed it also stops the
        /// stream writer.
        /// </summary>
        private void StopImage()
        {
            DebugReporter.WriteMessage("Stop Image");
            this.dll.AbortExposure(handle);
            this.status.Value = CameraStatus.Standby;
            if (this.cameraSpecificOptions.DORVILIAReadoutSpeed.Value.Value == Core.DORVILIA.DORVILIA_ReadoutSpeed.DORVILIA_READOUT_FAST)
            {
                this.fmsw.Stop();
            }
        }
        /// <summary>
        /// Called from native code for each fast-readout frame. It decides whether the frame is
        /// colour and passes the buffer and current camera settings to fmim.Update.
        /// </summary>
        private void OnFastImage(UInt32 handle, Int32 x, Int32 y, Int32 w, Int32 h, Int32 binx, Int32 biny, IntPtr imageBuffer, IntPtr info)
        {
            Boolean isColour = false;
            var cm = this.colourMode.Value;
            // A frame is colour only if the colour mode allows colour, the sensor is colour, and
            // either the binning mode is Colour or binning is 1×1. For example, a colour sensor in
            // Normal mode at 2×2 gives a mono frame.
            if (cm == CameraColourMode.CameraDefault || cm == CameraColourMode.Colour)
            {
                if (this.colourType.Value == CameraColourType.Colour)
                {
                    if (this.binningMode.Value == Ixsalin.Image.BinningMode.Colour)
                    {
                        isColour = true;
                    }
                    else if (binx == 1 && biny == 1)
                    {
                        isColour = true;
                    }
                }
            }
            this.fmim.Update(x, y, w, h, binx, biny, imageBuffer, info, isColour ? ImageType.Colour : ImageType.Mono,
                this.pixelMicronsX, this.pixelMicronsY, this.ExposureTime.Value.Value, this.timing.GetTime(), this.bayerOffsetX, this.bayerOffsetY,
                this.Gain.Value, 
                this.Offset.Value, (ushort?)(this.filter.Value + 1), this.setTemp, this.ccdTemp);
        }

        /// <summary>
        /// The steps run in order: stop cooling, switch off the filter wheel connection, disconnect
        /// and release the handle, then zero it. Because the handle is zero afterwards, a repeated
        /// call returns at once.
        /// </summary>
        public void Disconnect()
        {
            if (this.handle == 0)
            {
                return;
            }
            this.coolingControl.Disconnect(); //just in case we are cooled
            Core.ISmartToggleExtender.DoOff(this.filterWheel.Connection.ConnectToggle); //in case this is attached
            this.dll.Disconnect(handle);
            this.dll.ReleaseHandle(handle);
            this.handle = 0;
            this.deviceConnection.SetDisconnected();
        }

        /// <summary>
        /// Asks the DLL on every call rather than using the cached device connection state.
        /// </summary>
        public Boolean Connected()
        {
            Boolean connected = false;
            this.dll.GetConnectedState(this.handle, ref connected);
            return connected;
        }

        #region Overrides
        /// <summary>
        /// Turning this toggle on runs StartImage, and turning it off runs StopImage.
        /// </summary>
        public Core.ISmartToggle StartStopImage
        {
            get
            {
                return this.startStopImage;
            }
        }
        /// <summary>
        /// Should return true if the camera has the fast readout mode available.
        /// </summary>
        /// <value></value>
        public Core.ISmartHandler<Boolean> HasFastMode
        {
            get
            {
                return this.hasFastMode;
            }
        }

        public ICameraGain CameraGain
        {
            get
            {
                return this.cameraGain;
            }
        }

        public ICameraSpecificOptions CameraSpecificOptions
        {
            get
            {
                return this.cameraSpecificOptions;
            }
        }

        public ICoolingControl CoolingControl
        {
            get
            {
                return this.coolingControl;
            }
        }

        public IDarkModeControl DarkModeControl
        {
            get
            {
                return this.darkModeControl;
            }
        }

        public IFilterWheel FilterWheel
        {
            get
            {
                return this.filterWheel;
            }
        }

        public IGuiderControl GuiderControl
        {
            get
            {
                return this.guiderControl;
            }
        }

        public ICameraShutterControl ShutterControl
        {
            get
            {
                return this.shutterControl;
            }
        }

        public IWindowHeater WindowHeater
        {
            get
            {
                return this.windowHeater;
            }
        }

        public IAmpControl Amplifier
        {
            // Returns the shared empty amplifier instance.
            get { return AmpControlEmpty.Empty; }
        }

        public ICameraColumnRepair ColumnRepair
        {
            get
            {
                return this.columnRepair;
            }
        }

        public IEEPDevice EEPDevice
        {
            get
            {
                return this.eepDevice;
            }
        }

        public IFirmwareUploader FirmwareUploader
        {
            get
            {
                return this.firmwareUploader;
            }
        }

        public IOverlappedExposureControl OverlappedExposureControl
        {
            get
            {
                return this.overlappedExposureControl;
            }
        }

        public IPrechargeMonitor PrechargeMonitor
        {
            get
            {
                return this.prechargeMonitor;
            }
        }

        public IPreviewModeControl PreviewModeControl
        {
            get
            {
                return this.previewModeControl;
            }
        }

        public IExternalTriggerControl ExternalTriggerControl
        {
            get { return externalTriggerControl; }
        }

        public IVoltageMonitor VoltageMonitor
        {
            get { return VoltageMonitorEmpty.Empty; }
        }

        /// <summary>
        /// Returns null: no quick image is produced.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time)
        {
            return null;
        }
        #endregion
    }
}
