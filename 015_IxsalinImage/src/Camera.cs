/*
 * Drives a physical camera through IArtemisDLL. Connect opens a handle with retries and reads
 * sensor, colour and stored hot-pixel data, and TakeImage starts an exposure. Cycle, registered
 * with the timer, polls until the image is ready, then downloads it and fires ImageGenerated as a
 * mono or colour RawImage. The isWaitingForImage flag and reconnectTime link these steps: a
 * stalled exposure is restarted once its deadline passes. A hot-pixel recalculation is a state
 * machine that takes a two-minute unbinned exposure. When that image arrives in the Recalc state,
 * Cycle detects the hot pixels and stores them on the device for LoadPermanentHotPixels to read
 * back on a later connect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    /// <summary>
    /// Implements <see cref="ICamera"/>
    /// </summary>
    public class Camera : CameraBase, IManageableRealCamera
    {
        #region Static data
        static EmptyCamera empty = new EmptyCamera();
        static EmptyRealCamera emptyReal = new EmptyRealCamera();
        #endregion

        #region Static Members
        public static IManageableCamera Empty
        {
            get { return empty; }
        }
        public static IManageableRealCamera EmptyReal
        {
            get { return emptyReal; }
        }

        #endregion
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="Camera"/> class.
        /// </summary>
		public Camera(ITimingHelper timing, IArtemisDLL artemisDLL, int iDevice = 0)
			: base(timing)
        {
            // The handle starts at zero and status at NotConnected, so every public call before
            // Connect sees the camera as disconnected.
            this.iDevice = iDevice;
			this.artemisDLL = artemisDLL;

            handle = IntPtr.Zero;
            isWaitingForImage = false;
            details = new CameraDetails();
            gain = new CameraGain(artemisDLL);
            guiderControl = new GuiderControl(artemisDLL);
            lensControl = new LensControl();
            exposureSettings = new ExposureParams();
            hotPixelDetector = new PermanentHotPixelDetector();
            colourType = ArtemisColourType.ARTEMIS_COLOUR_UNKNOWN;
            bayerOffsetX = 0;
            bayerOffsetY = 0;

            hasHotPixels = new SmartHandler<bool>(false);
            // The recalculation state starts at NotConnected; Connect moves it to Idle and
            // Disconnect moves it back.
            reCalcHotPixels = new SmartStateAction<PermanentHotPixelCalcState>(
                PermanentHotPixelCalcState.NotConnected, 
                OnReCalcHotPixels, 
                PermanentHotPixelCalcState.Idle);
            cancelHotPixelCalc = new SmartStateActionListener<PermanentHotPixelCalcState>(
                reCalcHotPixels,
                OnCancelHotPixelCalc,
                PermanentHotPixelCalcState.Recalc);
            hotPixelCalcFinished = new SmartFunction<IPermanentHotPixelResults>();
            hotPixelCalcEndTime = new SmartHandler<DateTime>(DateTime.Now);
            // Clearing depends on both reCalcHotPixels.CanPerform and hasHotPixels under the
            // AllListenersMustAgree mode.
            clearHotPixels = new SmartActionPlus(
                                SmartActionPlusMode.AllListenersMustAgree, 
                                OnClearHotPixels, 
                                reCalcHotPixels.CanPerform, 
                                hasHotPixels);

            columnRepair = new CameraColumnRepair(artemisDLL);
			coolingControl = new CoolingControl(timing, artemisDLL, null);
            // Registers Cycle as a repeating timer action; it is the only place a finished
            // exposure is collected.
            AddRepeat(Cycle, "CameraCycle");
        }

        protected override void DoShutdown()
        {
            Disconnect();
        }
        #endregion

        #region ICamera Members
        /// <summary>
        /// Makes one connection attempt, then up to five more 200 ms apart, so it gives up after
        /// six attempts and about a second of waiting. Returns true at once if already connected.
        /// </summary>
        public bool Connect()
        {
            if (IsConnected.Value)
            {
                return true;
            }
            handle = artemisDLL.Connect(iDevice);
            if (handle == IntPtr.Zero)
            {
                for (int i = 0; i < 5; i++)
                {
                    System.Threading.Thread.Sleep(200);
                    handle = artemisDLL.Connect(iDevice);
                    if (handle != IntPtr.Zero)
                    {
                        break;
                    }
                }
                if (handle == IntPtr.Zero)
                {
                    return false;
                }
            }

            // From here on the handle is valid, so the recalculation action becomes available and
            // the handle is passed to the sub-controls that need it.
            reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
            columnRepair.SetHandle(handle);
            coolingControl.SetHandle(handle);
            artemisDLL.DeviceSerial(iDevice, out serialNumber);
            ArtemisPropertiesWrapper properties;
            artemisDLL.Properties(handle, out properties);
            details.Set(properties);

            ArtemisColourType colType;
            int bayerOffsetX;
            int bayerOffsetY;
            int unused1, unused2;
			artemisDLL.ColourProperties(handle, out colType, out bayerOffsetX,
                out bayerOffsetY, out unused1, out unused2);
            this.colourType = colType;
            this.bayerOffsetX = bayerOffsetX;
            this.bayerOffsetY = bayerOffsetY;

            // Turns the DLL's automatic black-level adjustment off on every connect.
            artemisDLL.AutoAdjustBlackLevel(handle, false);
            LoadPermanentHotPixels(iDevice, handle, properties.NPixelsX, properties.NPixelsY);
            // Setting Standby also turns IsConnected true through CameraBase.SetStatus; until this
            // line the camera still reports as disconnected.
            SetStatus(CameraStatus.Standby);
            return true;
        }

        /// <summary>
        /// Stops any pending exposure before releasing the handle, then puts the recalculation
        /// state, details, cooling and status back to their disconnected values.
        /// </summary>
        public void Disconnect()
        {
            if (!IsConnected.Value)
            {
                return;
            }
            reCalcHotPixels.SetState(PermanentHotPixelCalcState.NotConnected);
            if (isWaitingForImage)
            {
				artemisDLL.StopExposure(handle);
                isWaitingForImage = false;
            }

			artemisDLL.Disconnect(handle);
            handle = IntPtr.Zero;
            details.Reset();
			coolingControl.Disconnect();
            SetStatus(CameraStatus.NotConnected);
        }
        public void Reconnect()
        {
            if (!IsConnected.Value)
            {
                return;
            }

            // Disconnect clears isWaitingForImage, so the flag is saved first to know whether to
            // restart the exposure after reconnecting.
            bool waiting = isWaitingForImage;
            Disconnect();
            System.Threading.Thread.Sleep(500);
            // The outcome of Connect is not checked here; if it fails, the status stays
            // NotConnected.
            Connect();

            if (waiting)
            {
                TakeImage(exposureSettings);
            }
        }
        /// <summary>
        /// Runs on every timer tick. It returns early unless connected and waiting, and drops to
        /// Disconnect if the DLL reports the device gone.
        /// </summary>
        void Cycle()
        {
            if (!IsConnected.Value)
            {
                return;
            }

            if (!artemisDLL.IsConnected(handle))
            {
                Disconnect();
                return;
            }

            if (!isWaitingForImage)
            {
                return;
            }

			if (!artemisDLL.ImageReady(handle))
			{
			    // The deadline is exposure time plus 30 s, set by TakeImage. When Reconnect has
			    // already restarted the exposure, the following TakeImage returns at once because
			    // isWaitingForImage is true again.
			    if (DateTime.Now > reconnectTime)
			    {
			        Reconnect();
			        TakeImage(exposureSettings);
			    }
			    return;
			}

            Performance.App.Start(IxsalinImagePerformanceSections.CameraCycle);

            SetStatus(CameraStatus.DownloadingImage);
            // Cleared before download so that a failed download or a concurrent TakeImage is not
            // blocked by a stale waiting flag.
            isWaitingForImage = false;

            Performance.App.Start(IxsalinImagePerformanceSections.CameraGetImage);

            int x;
            int y;
            int width;
            int height;
            int bin_x;
            int bin_y;
			artemisDLL.GetImageData(handle, out x, out y, out width, out height, out bin_x, out bin_y);

			IntPtr bytes = artemisDLL.ImageBuffer(handle);
            // IntPtr.ToInt32 throws on a 64-bit process when the value does not fit in 32 bits, so
            // the null-buffer test uses the width matching the process.
            if (Environment.Is64BitProcess)
            {
                if (bytes.ToInt64() == 0)
                {
                    AbortImageDownload();
                    return;
                }
            }
            else
            {
                if (bytes.ToInt32() == 0)
                {
                    AbortImageDownload();
                    return;
                }
            }
            // Copies width × height 16-bit values out of the DLL buffer so the image does not
            // depend on that buffer afterwards.
            ushort[] pixels = PixelListHelper.MakeUShortCopy(bytes, width * height);

            ImageDetails imageDetails = new ImageDetails(x,y,width,height,bin_x,
                bin_y,details.PixelMicronsX, details.PixelMicronsY, exposureSettings.ExposureTime, DateTime.Now,
                bayerOffsetX, bayerOffsetY);

            Performance.App.Stop(IxsalinImagePerformanceSections.CameraGetImage);

            bool colour = false;
            // Colour is only possible at 1×1 binning. CameraDefault follows the sensor's reported
            // RGGB type, Colour forces it, and any other mode yields mono.
            if (bin_x == 1 && bin_y == 1)
            {
                switch (ColourMode.Value)
                {
                    case CameraColourMode.CameraDefault:
                        if (colourType == ArtemisColourType.ARTEMIS_COLOUR_RGGB)
                        {
                            colour = true;
                        }
                        break;
                    case CameraColourMode.Colour:
                        colour = true;
                        break;
                }
            }
            if (reCalcHotPixels.State.Value == PermanentHotPixelCalcState.Recalc)
            {
                var calcResults = hotPixelDetector.FindHotPixels(-1, new PixelList(pixels, width, height), width, height);
                int nmrPixels = calcResults.HotPixels.Count;
                // Stored only when fewer than 999 pixels are found. The data is a 4-byte count
                // followed by one 4-byte index per pixel, in BitConverter byte order.
                if (nmrPixels < 999)
                {
                    SimpleArray<int> pixelIndices = new SimpleArray<int>();
                    SimpleArray<byte> values = new SimpleArray<byte>();
                    values.AddRange(BitConverter.GetBytes(nmrPixels));

                    foreach (var p in calcResults.HotPixels)
                    {
                        pixelIndices.Add(p.PixelIndex, true);
                        values.AddRange(BitConverter.GetBytes(p.PixelIndex));
                    }

					// The in-memory list and hasHotPixels change only if the device write
					// succeeds, so memory and device stay in step.
					if (ArtemisDLLWrapper.InfinityWriteEEP(handle, values))
					{
						this.hotPixels = new PermanentHotPixelList(pixelIndices, width, height);
						this.hasHotPixels.Value = this.hotPixels.Pixels.Count > 0;
					}
                }
                // Listeners are told and the state returns to Idle even when too many pixels were
                // found or the write failed.
                hotPixelCalcFinished.FireUpdated(calcResults);
                reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
            }
            // hotPixels may be null when no list was loaded or calculated; it is passed through as
            // is.
            if (colour)
            {
                FireImageGenerated(
                        RawImage.CreateColour(imageDetails, pixels,
                                                BinningInfo.Standard, hotPixels));
            }
            else
            {
                FireImageGenerated(
                        RawImage.CreateMono(imageDetails, pixels,
                                                BinningInfo.Standard, hotPixels));
            }

            SetStatus(CameraStatus.Standby);
            Performance.App.Stop(IxsalinImagePerformanceSections.CameraCycle);
            Performance.App.FireUpdated();
        }

        /// <summary>
        /// Stops both performance sections that Cycle started and releases a pending recalculation,
        /// which would otherwise stay in Recalc with no image coming.
        /// </summary>
        void AbortImageDownload()
        {
            Performance.App.Stop(IxsalinImagePerformanceSections.CameraGetImage);
            Performance.App.Stop(IxsalinImagePerformanceSections.CameraCycle);
            if (reCalcHotPixels.State.Value == PermanentHotPixelCalcState.Recalc)
            {
                reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
            }
            SetStatus(CameraStatus.Standby);
        }

        /// <summary>
        /// Ignored while an exposure is pending. The settings are copied into the camera's own
        /// ExposureParams, which Reconnect, Cycle's retry and ImageDetails reuse later.
        /// </summary>
        public void TakeImage(IExposureParams exposureSettings)
        {
            if (isWaitingForImage)
            {
                return;
            }
            this.exposureSettings.SetFrom(exposureSettings);
            // Waits up to 30 × 100 ms = 3 s for the camera to report Idle, then goes on
            // regardless.
            for (int i = 0; i < 30; i++)
            {
				if (artemisDLL.CameraState(handle) == ArtemisCameraState.Idle)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            bool started = false;
            for(int i=0; i < 5; i++)
            {
                artemisDLL.Bin(handle, exposureSettings.XBin, exposureSettings.YBin);

				// Milliseconds are rounded, so an exposure of 0.0015 s is requested as 2 ms.
				if (artemisDLL.StartExposureMS(handle, (int)Math.Round(exposureSettings.ExposureTime.TotalMilliseconds)))
                {
                    started = true;
                    break;
                }
                System.Threading.Thread.Sleep(200);
            }
            if (!started)
            {
                // isWaitingForImage is still false here, so Reconnect does not itself restart an
                // exposure and cannot re-enter this method.
                Reconnect();
                for(int i=0; i < 5; i++)
                {
                    artemisDLL.Bin(handle, exposureSettings.XBin, exposureSettings.YBin);
					if (artemisDLL.StartExposureMS(handle, (int)Math.Round(exposureSettings.ExposureTime.TotalMilliseconds)))
                    {
                        started = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(200);
                }
                if (!started)
                {
                    // After ten failed starts in total, the camera is disconnected and
                    // isWaitingForImage stays false.
                    Disconnect();
                    return;
                }
            }
            // For a two-minute exposure, Cycle waits until 2 min 30 s from now before forcing a
            // reconnect.
            reconnectTime = DateTime.Now + exposureSettings.ExposureTime
                                + TimeSpan.FromSeconds(30);
            SetStatus(CameraStatus.TakingImage);
            isWaitingForImage = true;
        }
        /// <summary>
        /// Makes up to ten immediate StopExposure attempts, then marks the camera idle and not
        /// waiting whether or not a stop succeeded.
        /// </summary>
        public void CancelImage()
        {
            for (int i = 0; i < 10; i++)
            {
				if (artemisDLL.StopExposure(handle))
                {
                    break;
                }
            }
            reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
            SetStatus(CameraStatus.Standby);
            isWaitingForImage = false;
        }
        #endregion

        #region Permanent Hot Pixel Members
        /// <summary>
        /// The list is cleared first, so any early return leaves no hot pixels loaded. Only a
        /// device whose name matches the literal below is queried.
        /// </summary>
        void LoadPermanentHotPixels(int iDevice, IntPtr handle, int width, int height)
        {
            hotPixels = null;
            string name;
            if (!artemisDLL.DeviceName(iDevice, out name))
            {
                return;
            }
            if (name != "Infinity")
            {
                return;
            }

            IArray<byte> response;
			if (!ArtemisDLLWrapper.InfinityReadEEP(handle, out response))
            {
                return;
            }
            var array = response.ToArray();

            int nHot = BitConverter.ToInt32(array, 0);
            // Accepts 1 to 999 entries, matching the limit Cycle uses when writing.
            if (nHot <= 0 || nHot > 999)
            {
                return;
            }
            int nPixels = width * height;
            SimpleArray<int> pixels = new SimpleArray<int>();
            for (int i = 0; i < nHot; i++)
            {
                // Indices follow the 4-byte count, so entry i is at byte 4 × (i + 1). Indices
                // outside the sensor's width × height are dropped; for 100 × 100, only 0 to 9999
                // are kept.
                int index = BitConverter.ToInt32(array, 4 * (i + 1));
                if (index >= 0 && index < nPixels)
                {
                    pixels.Add(index, true);
                }
            }
            this.hotPixels = new PermanentHotPixelList(pixels, width, height);
            hasHotPixels.Value = this.hotPixels.Pixels.Count > 0;
        }
        void OnClearHotPixels()
        {
            CancelImage();

			hotPixels = null;
			hasHotPixels.Value = false;
			// 4000 bytes covers the count plus 999 indices, 4 × (999 + 1). Four 0xFF bytes read
			// back as a count of −1, which LoadPermanentHotPixels rejects, so nothing loads on the
			// next connect.
			byte[] data = new byte[4000];
			for (int i = 0; i < 4000; i++)
			{
				data[i] = 255;
			}
			ArtemisDLLWrapper.InfinityWriteEEP(handle, new RawArray<byte>(data));
        }
        /// <summary>
        /// CancelImage resets the state to Idle, so Recalc must be set after it. That state is what
        /// makes Cycle run the detector when this exposure arrives.
        /// </summary>
        void OnReCalcHotPixels()
        {
                CancelImage();

                reCalcHotPixels.SetState(PermanentHotPixelCalcState.Recalc);
                hotPixelCalcEndTime.Value = DateTime.Now.AddMinutes(2);

                ExposureParams exposure = new ExposureParams();

                // Binning 1 keeps pixel indices at full sensor resolution. The two-minute exposure
                // matches the end time published just above.
                exposure.SetExposureTime(TimeSpan.FromMinutes(2), null, null);
                exposure.SetXBin(1, null, null);
                exposure.SetYBin(1, null, null);
                TakeImage(exposure);
        }
        void OnCancelHotPixelCalc()
        {
                CancelImage();
                reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
        }
        #endregion

        #region ICamera members. 
        public string SerialNumber
        {
            get { return serialNumber; }
        }
        public ICameraDetails Details
        {
            get { return details; }
        }
        public ICameraGain Gain
        {
            get { return gain; }
        }
        public IGuiderControl GuiderControl
        {
            get { return guiderControl; }
        }
        public ILensControl LensControl
        {
            get { return lensControl; }
        }
		public ICameraColumnRepair ColumnRepair
		{
			get { return columnRepair; }
		}
        public IExposureParams ExposureParams
        {
            get { return exposureSettings; }
        }

        public ISmartAction ClearHotPixels
        {
            get { return clearHotPixels; }
        }
        public ISmartAction ReCalcHotPixels
        {
            get { return reCalcHotPixels; }
        }
        public ISmartAction CancelHotPixelCalc
        {
            get { return cancelHotPixelCalc; }
        }
        public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished
        {
            get { return hotPixelCalcFinished; }
        }
        public ISmartHandler<DateTime> HotPixelCalcEndTime
        {
            get { return hotPixelCalcEndTime; }
        }
        public ISmartHandler<bool> HasHotPixels
        {
            get { return hasHotPixels; }
        }
        public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState
        {
            get { return reCalcHotPixels.State; }
        }
		public ICoolingControl CoolingControl
		{
			get { return coolingControl; }
		}
        #endregion
        #region Implementation
        int iDevice;
        /// <summary>
        /// Zero whenever disconnected; every DLL call after Connect passes this handle.
        /// </summary>
        IntPtr handle;
        IArtemisDLL artemisDLL;
        /// <summary>
        /// True only between a successful exposure start and its download, abort or cancel.
        /// </summary>
        bool isWaitingForImage;
        CameraDetails details;
		CameraGain gain;
        GuiderControl guiderControl;
		LensControl lensControl;
		CameraColumnRepair columnRepair;

        ExposureParams exposureSettings;
        /// <summary>
        /// Deadline after which Cycle assumes the exposure stalled and reconnects.
        /// </summary>
        DateTime reconnectTime;
        PermanentHotPixelDetector hotPixelDetector;
        /// <summary>
        /// Null when nothing has been loaded or calculated; it is attached to every generated
        /// RawImage.
        /// </summary>
        PermanentHotPixelList hotPixels;

        SmartStateAction<PermanentHotPixelCalcState> reCalcHotPixels;
        SmartActionPlus clearHotPixels;
        SmartStateActionListener<PermanentHotPixelCalcState> cancelHotPixelCalc;
        SmartHandler<bool> hasHotPixels;
        SmartHandler<DateTime> hotPixelCalcEndTime;
        SmartFunction<IPermanentHotPixelResults> hotPixelCalcFinished;

		CoolingControl coolingControl;
		string serialNumber;
		ArtemisColourType colourType;
        int bayerOffsetX;
        int bayerOffsetY;
        #endregion
    }
}
