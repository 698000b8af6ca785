/*
 * Drives one Artemis-library camera through connection, exposure, download and image delivery as a
 * polled state machine. The constructor builds the child controls, tries to connect and registers
 * OnCycle as a repeating task. Each cycle either retries the connection, starts a pending exposure
 * once the camera is idle, or collects a finished frame and publishes it through
 * FireImageGenerated. In fast live-stream mode the library pushes frames into OnFastImage, which
 * feeds the fast-mode image manager, and OnCycle pulls the assembled images out of it. The
 * start/stop toggle, the status value and the camera handle are the state that ties these paths
 * together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace Ixsalin.Image {

	/// <summary>
	/// Represents a camera class
	/// </summary>
	public class Camera2 : Camera2Base, ICamera2 { 

		/// <summary>
		/// When set, pixel data from cameras that do not pad their data is scaled up after download.
		/// </summary>
		public static bool AlwaysPadData;

		/// <summary>
		/// Passed by reference to the fast-mode image manager on each fast-loop cycle; its
		/// FramesDropped count is then published as fastDroppedFrames.
		/// </summary>
		private FastImageInfo fii;

		/// <summary>
		/// Native camera handle. IntPtr.Zero means there is no camera: RefreshConnected does
		/// nothing and Disconnect returns early.
		/// </summary>
		private IntPtr handle;
		private IArtemisDLL artemisDLL;
		private ITimingHelper timing;

		/// <summary>
		/// Start and stop actions are both gated by canStartImage, so neither can run until a
		/// connection completes or while the stream writer is decoding.
		/// </summary>
		private ThreadSafeSmartToggle startStopImage;

		/// <summary>
		/// Holds the binning mode and bin counts used to label colour-binned frames in OnCycle;
		/// TakeQuickImage copies the current settings into it.
		/// </summary>
		private ExposureParams2 currentImageParams;
		/// <summary>
		/// Kept in a field so that the same delegate instance built in the constructor is the one
		/// registered with SetFastCallbackEx during connection.
		/// </summary>
		private ArtemisSetFastCallbackEx fastCallback;
		private CameraFastModeImageManager fastModeImageManager;

		#region FPS
		/// <summary>
		/// Measures the time since the first fast-loop image taken out of the image manager; it is
		/// reset each time a fast exposure starts.
		/// </summary>
		private Stopwatch fpsSW = new Stopwatch();
		private SmartHandler<double> fps = new SmartHandler<double>(0);
		#endregion

		#region Child Objects
		private AmpControl amplifier;
		private CameraGain cameraGain;
		private CameraColumnRepair columnRepair;
		private CameraSpecificOptions cameraSpecificOptions;
		private CoolingControl coolingControl;
		private DarkModeControl darkModeControl;
		private EEPDevice eepDevice;
		private InternalFilterWheel filterWheel;
		private FirmwareUploader firmwareUploader;
		private GuiderControl guiderControl;
		private CameraHotPixels hotPixels;
		private OverlappedExposureControl overlappedExposureControl;
		private PrechargeMonitor prechargeMonitor;
		private PreviewModeControl previewModeControl;
		private ExternalTriggerControl externalTriggerControl;
		private CameraShutterControl shutterControl;
		private VoltageMonitor voltageMonitor;
		private WindowHeater windowHeater;
		#endregion

		/// <summary>
		/// Never null after construction, because an empty writer is used when none is supplied.
		/// </summary>
		private IFastModeStreamWriter fmsw;

		/// <summary>
		/// Set false while the stream writer is decoding and true again in any other writer state;
		/// also set true at the end of a successful connection.
		/// </summary>
		private SmartHandler<bool> canStartImage;

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cameraSettingsDir">The directory for camera settings</param>
		/// <param name="artemisDLL">pointer to artemis dll object</param>
		/// <param name="handle">camera handle</param>
		/// <param name="timing">the timing helper</param>
		/// <param name="fmsw">The stream writer</param>
		public Camera2(ITimingHelper timing, string cameraSettingsDir, IntPtr handle, IArtemisDLL artemisDLL, ITestBench testBench = null, IFastModeStreamWriter fmsw = null) : base(timing) {
			this.handle = handle;
			this.artemisDLL = artemisDLL;
			this.timing = timing;

			// Frames pushed by the library arrive on OnFastImage through this delegate, but only
			// after RefreshConnected registers it for a camera that has fast mode.
			fastCallback = new ArtemisSetFastCallbackEx(OnFastImage);

			// An empty writer keeps the fast-mode image manager and the state listener working
			// when no real writer is given.
			if (fmsw == null) fmsw = AddChild(new FastModeStreamWriterEmpty());

			this.fastModeImageManager = new CameraFastModeImageManager(fmsw);
			this.fmsw = fmsw;

			canStartImage = new SmartHandler<bool>(false);

			startStopImage = new ThreadSafeSmartToggle(
				timing,
				new SmartAction(StartImage, canStartImage), "Start Image",
				new SmartAction(StopImage, canStartImage), "Stop Image");

			currentImageParams = new ExposureParams2();

			#region Construct Child Objects

			amplifier = new AmpControl(artemisDLL);
			cameraGain = new CameraGain(artemisDLL);
			cameraSpecificOptions = new CameraSpecificOptions(artemisDLL);
			columnRepair = new CameraColumnRepair(artemisDLL);
			coolingControl = AddChild(new CoolingControl(timing, artemisDLL));
			darkModeControl = new DarkModeControl(artemisDLL);
			eepDevice = new EEPDevice(artemisDLL);
			filterWheel = AddChild(new InternalFilterWheel(timing, artemisDLL));
			firmwareUploader = new FirmwareUploader(artemisDLL);
			guiderControl = new GuiderControl(artemisDLL);
			hotPixels = new CameraHotPixels(timing, artemisDLL, startStopImage);
			overlappedExposureControl = new OverlappedExposureControl(artemisDLL);
			previewModeControl = new PreviewModeControl(artemisDLL);
			externalTriggerControl = new ExternalTriggerControl(artemisDLL);
			prechargeMonitor = new PrechargeMonitor(timing, artemisDLL);
			shutterControl = new CameraShutterControl(artemisDLL);
			voltageMonitor = new VoltageMonitor(timing, artemisDLL);
			windowHeater = new WindowHeater(artemisDLL);
			#endregion

			#region Initialise Child Objects - Start
			// Normal exposures are the default until DoStartImage picks the fast path.
			isFastLoop = false;

			SetCameraSpecificOptions(cameraSpecificOptions);
			#endregion

			// The placeholder name and Connecting status stay in place if the camera is not ready
			// yet; OnCycle then keeps calling RefreshConnected.
			name.Value = "Connecting";
			status.Value = CameraStatus.Connecting;

			// The first connection attempt runs here. It may finish immediately or leave the
			// camera in the Connecting state for later cycles.
			RefreshConnected();

			#region Save Files
			// The settings folder is named from the current name and serial values. These hold the
			// camera's own values only if the connection above got far enough to read them.
			string path = Path.Combine(cameraSettingsDir, this.Name.Value, this.SerialNumber.Value);
			Tools.CreateDirectory(path);

			// These advanced-cooling properties are excluded from the saved cooling settings file.
			var cscExcList = new List<string>() { "EnableAdvancedCooling", "AdvancedCoolingWaypoints", "AdvancedCoolingTimeAtWaypoint" };

			AddSaveFile(coolingControl, Path.Combine(path, "CoolingSettings.txt"),
							ignoreProps: cscExcList);
			#endregion

			// The stream writer's state drives canStartImage, so imaging cannot be started while
			// it is decoding.
			AddListen(fmsw.State, OnFMSWUpdate);
			AddRepeat(OnCycle, "Camera2-Cycle");
		}
		#endregion

		#region Shutdown
		/// <summary>
		/// Performs the shutdown process
		/// </summary>
		protected override void DoShutdown() {
			Disconnect();
		}
		#endregion

		#region Connection
		/// <summary>
		/// Check that we are connected and disconnect if not
		/// </summary>
		/// <returns>Returns true if we are connected</returns>
		public bool CheckConnected() {
			// If the local connection record already says disconnected, the library is not
			// queried. If the library reports the camera gone, a full Disconnect is done so that
			// the handle and status agree.
			if (!deviceConnection.IsConnected()) return false;
			if (!artemisDLL.IsConnected(handle)) {
				Disconnect();
				return false;
			}
			return true;
		}
		#endregion

		#region Called from threat - cycle
		/// <summary>
		/// Any writer state other than Decoding re-enables start and stop, including states that
		/// were reached after a decode finished.
		/// </summary>
		private void OnFMSWUpdate() {
			if (fmsw.State.Value == FastModeTempFileWriterState.Decoding) {
				canStartImage.Value = false;
			} else {
				canStartImage.Value = true;
			}
		}

		/// <summary>
		/// Counts images taken out of the fast-mode manager by OnCycle. This is separate from
		/// fastModeNmrImage, which counts frames arriving on the callback.
		/// </summary>
		private int nImage = 0;

		/// <summary>
		/// Handles a frame delivered by the camera in fast mode
		/// </summary>
		/// <param name="handle">The camera handle</param>
		/// <param name="x">The x coordinate</param>
		/// <param name="y">The y coordinate</param>
		/// <param name="w">The width</param>
		/// <param name="h">The height</param>
		/// <param name="binx">The x bin</param>
		/// <param name="biny">The y bin</param>
		/// <param name="imageBuffer">The pointer to the imagebuffer</param>
		/// <param name="info">The artemis info bytes</param>
		private void OnFastImage(IntPtr handle, int x, int y, int w, int h, int binx, int biny, IntPtr imageBuffer, IntPtr info) {
			// The callback can be reached with another camera's handle. Those frames are ignored.
			if (this.handle != handle) return;

			// The stopwatch starts on the first frame, so the rate counts only the intervals after
			// it. For example, 11 frames in 2000 ms give (11-1)/2.0 = 5 fps.
			if (fastModeNmrImage == 0) {
				fastModeSW = Stopwatch.StartNew();
			}

			fastModeNmrImage++;

			if (fastModeNmrImage > 1) {
				var fps = (fastModeNmrImage - 1) / (0.001 * fastModeSW.ElapsedMilliseconds);
				fastModeFPS.Value = Math.Round(fps, 2);
			}

			int imgX;
			int imgY;
			int imgW;
			int imgH;
			int imgBinX;
			int imgBinY;

			artemisDLL.GetImageData(handle, out imgX, out imgY, out imgW, out imgH, out imgBinX, out imgBinY);

			bool isColourType = false;
			// A frame is treated as colour only if all of these hold: the colour mode is
			// CameraDefault or Colour, the sensor is RGGB, and either colour binning is in use or
			// the frame is 1x1. For instance, a colour sensor in normal 2x2 binning yields a mono
			// frame.
			switch (colourMode.Value) {
				case CameraColourMode.CameraDefault:
				case CameraColourMode.Colour:
					if (colourType.Value == CameraColourType.Colour) {
						if (binningMode.Value == Ixsalin.Image.BinningMode.Colour) {
							isColourType = true;
						} else {
							if (binx == 1 && biny == 1) {
								isColourType = true;
							}
						}
					}
					break;
			}


			// The raw buffer pointer and geometry are handed to the manager with current exposure,
			// gain, offset, filter and temperature metadata. The filter index is stored one
			// higher, and is null when no filter is selected.
			fastModeImageManager.Update(x, y, w, h, binx, biny, imageBuffer, info,
				isColourType ? ImageType.Colour : ImageType.Mono,
				(double)this.pixelMicronsX,
				(double)this.pixelMicronsY,
				this.ExposureTime.Value.Value,
				timing.GetTime(),
				(int)this.bayerOffsetX,
				(int)this.bayerOffsetY,
				this.Gain.Value,
				this.Offset.Value,
				filter.Value == null ? null : (ushort?)(filter.Value.Value + 1),
                (double?)setTemp, (double?)ccdTemp);
		}

		/// <summary>
		/// Called on a repeat
		/// </summary>
		private unsafe void OnCycle() {
			// Nothing happens while disconnected, failed, connect-failed or idle in Standby. Every
			// other status advances the state machine by one step per cycle.
			if (this.status.Value != CameraStatus.NotConnected && 
				this.status.Value != CameraStatus.ConnectFailed && 
				this.status.Value != CameraStatus.Standby && 
				this.status.Value != CameraStatus.Failed) {
				// A pending connection is retried each cycle until it resolves, and no imaging is
				// attempted meanwhile.
				if (this.status.Value == CameraStatus.Connecting) {
					RefreshConnected();
					return;
				}

				if (this.status.Value == CameraStatus.WaitingToStartExposure) {
					// An external trigger that is present but not yet ready holds the exposure
					// back. The check repeats on the next cycle.
					if (externalTrigger != null) {
						if (!externalTrigger.CanTakeImage.Value) {
							return;
						}
					}

					// Exposures start only when the library reports the camera Idle. Otherwise the
					// status stays WaitingToStartExposure and the next cycle retries.
					if (artemisDLL.CameraState(handle) == ArtemisCameraState.Idle) {
						DebugReporter.WriteMessage("Take Image!!");
						DoStartImage();
						Performance.App.Start(IxsalinImagePerformanceSections.TimeWaitingToStartExposure);
						return;
					} else {
						DebugReporter.WriteMessage("");
					}
				} else if (timing.GetTime() >= this.exposureEndTime.Value) {
					// KEEP THE Download PERCENT SMART AND CLOSE TO THE DLL DOWNLOAD
					downloadPercent.Value = artemisDLL.DownloadPercent(handle);

					// In fast mode the manager assembles frames from the callback. A null result
					// means no new image yet, so the cycle ends without touching the
					// single-exposure path.
					if (isFastLoop) {
						var result = fastModeImageManager.CreateImage(ref fii);

						if (result != null) {
							// The first image only starts the rate stopwatch. Later images compute
							// (count-1)/seconds and report dropped frames, and a zero elapsed time
							// gives 0 instead of dividing.
							if (nImage == 0) {
								nImage = 1;
								fpsSW.Start();
							} else {
								Performance.App.StopNew(IxsalinImagePerformanceSections.TimeBetwenTakeAndFireAnImage);
								nImage++;
								double elapsedSeconds = fpsSW.ElapsedMilliseconds / 1000.0;
								fps.Value = elapsedSeconds == 0 ? 0 : (nImage - 1) / elapsedSeconds;

								fastDroppedFrames.Value = (int)fii.FramesDropped;
								Performance.App.StartNew(IxsalinImagePerformanceSections.TimeBetwenTakeAndFireAnImage);
							}

							FireImageGenerated(result);
						}
						return;
					}

					// Until the library reports the frame ready, the status tracks the camera's
					// Reading or Downloading state. A reported image failure stops the exposure
					// and marks the status Failed.
					if (!artemisDLL.ImageReady(handle)) {
						if (artemisDLL.ImageFailed(handle)) {
							StopImage();
							status.Value = CameraStatus.Failed;
						} else {
							DebugReporter.WriteMessage("Image Not Ready!!");
							var cameraState = artemisDLL.CameraState(this.handle);
							if (cameraState == ArtemisCameraState.Reading) {
								status.Value = CameraStatus.Reading;
							} else if (cameraState == ArtemisCameraState.Downloading) {
								DebugReporter.WriteMessage("Downloading!!");
								status.Value = CameraStatus.DownloadingImage;
							}
						}
						return;
					}

					DebugReporter.WriteMessage("Image Ready!!");
					Performance.App.Stop(IxsalinImagePerformanceSections.TimeWaitingToStartExposure);
					Performance.App.Stop(IxsalinImagePerformanceSections.TotalTimeToTakeImage);
					Performance.App.Start(IxsalinImagePerformanceSections.TotalTimeToTakeImage);
					Performance.App.Start(IxsalinImagePerformanceSections.TimeToRetriveAndUpdateImage);
					status.Value = CameraStatus.DownloadingImage;
					Performance.App.Start(IxsalinImagePerformanceSections.TimeToGetImageToPixelList);

					// The geometry reported by the library for the finished frame sizes the buffer
					// and labels the image.
					int x, y, w, h, bx, by;

					artemisDLL.GetImageData(handle, out x, out y, out w, out h, out bx, out by);

					// Buffer reuse order: the image pixel list first, then the camera pixel list,
					// then a new list of w by h pixels.
					IPixelListEditor pixelList = null;
					if (imagePixelList != null) {
						pixelList = imagePixelList;
					} else if (cameraPixelList != null) {
						pixelList = cameraPixelList;
					} else {
						pixelList = new PixelList(w, h);
					}

					// The list is resized to the frame before the library copies w*h pixels into
					// its memory.
					pixelList.SetPixels(w, h);

					using (var pixp = pixelList.CreatePixelPointer()) {
						artemisDLL.GetImageBuffer(handle, pixp.Pointer, w*h);
					}

					// An empty pixel list is treated as a failed capture, and imaging is switched
					// off.
					if (pixelList.NmrPixel == 0) {
						DebugReporter.WriteMessage("The imaging process has failed.");
						this.startStopImage.DoOff();
						status.Value = CameraStatus.Failed;
						return;
					}
					
					cameraSpecificOptions.RefreshSensorTemp();

					// For cameras that offer a PadData option with padding turned off, pixels are
					// scaled by bin product: 1x1 by 16 (shift 4), a product of 4 by 4 (shift 2),
					// and a product of 9 by 9. For example, a 2x2-binned value of 1000 becomes
					// 4000. Any other bin product is left unchanged.
					if (AlwaysPadData) {
						var csoOptions = this.CameraSpecificOptions;
						if (csoOptions.PadData.HasOption.Value && !csoOptions.PadData.Value.Value) {
							var padMul = bx*by;
							var nmrPix = pixelList.NmrPixel;

							using (var pixp = pixelList.CreatePixelPointer()) {
								var ptr = pixp.Pointer;
								switch (padMul) {
									case 1:
										for (int i = 0; i < nmrPix; i++) {
											var pixelPtr = ptr + i;
											*pixelPtr = (ushort) ((*pixelPtr)<<4);
										}
										break;
									case 4:
										for (int i = 0; i < nmrPix; i++) {
											var pixelPtr = ptr + i;
											*pixelPtr = (ushort) ((*pixelPtr) << 2);
										}
										break;
									case 9:
										for (int i = 0; i < nmrPix; i++) {
											var pixelPtr = ptr + i;
											*pixelPtr = (ushort) ((*pixelPtr)*9);
										}
										break;
								}
							}
						}
					}

					#region ImageDetails
					// The set point is recorded only while the cooler is actively cooling. Sensor
					// temperature is recorded whenever the camera has cooling. Both are null
					// otherwise.
					double? optSetTemp = null;
					double? optCcdTemp = null;
					if (coolingControl.HasCooling.Value) {
						if (coolingControl.Status.Value == ArtemisCoolingStatus.Cooling) {
							optSetTemp = coolingControl.SetPoint.Value.Value;
                        }
                        optCcdTemp = coolingControl.Temperature.Value;
                    }

					var imgParams = new ImageDetails(
						x, y, w, h, bx, by,
						(double)pixelMicronsX, (double)pixelMicronsY, exposureTime.Value.Value, timing.GetTime(),
						(int) this.bayerOffsetX,
                        (int) this.bayerOffsetY,
                        Gain.Value, Offset.Value,
						filter.Value == null ? null : (ushort?)(filter.Value.Value + 1),
						optSetTemp,
						optCcdTemp);
					#endregion

					Performance.App.Stop(IxsalinImagePerformanceSections.TimeToGetImageToPixelList);

					// The colour test repeats the one in OnFastImage, using this frame's bin
					// values.
					bool isColourType = false;
					switch (this.ColourMode.Value) {
						case CameraColourMode.CameraDefault:
						case CameraColourMode.Colour:
							if (colourType.Value == CameraColourType.Colour) {
								if (binningMode.Value == Ixsalin.Image.BinningMode.Colour) {
									isColourType = true;
								}	else {
									if (by == 1 && bx == 1) {
										isColourType = true;
									}
								}
							}
							break;
					}

					overlappedExposureControl.UpdateGap();

					// Hot pixels are computed from the freshly downloaded, possibly scaled, pixels
					// before the image is published.
					var pHotPix = hotPixels.CalcHotPixels(pixelList, w, h);

                    if (isColourType) {
						IBinningInfo binningMode = BinningInfo.Standard;

						// Colour binning reads the sensor at 1x1, so the image details are reset
						// to 1x1 and the requested bins travel in the BinningInfo instead.
						if (currentImageParams.BinningMode.Value == Ixsalin.Image.BinningMode.Colour) {
							binningMode = new BinningInfo(
								Ixsalin.Image.BinningMode.Colour, 
								currentImageParams.XBin.Value.Value, 
								currentImageParams.YBin.Value.Value);
							imgParams.XBin = 1;
							imgParams.YBin = 1;
						}

						FireImageGenerated(RawImage.CreateColour(
							imgParams,
							pixelList,
							binningMode,
							pHotPix));
					} else {
						FireImageGenerated(RawImage.CreateMono(
							imgParams,
							pixelList,
							BinningInfo.Standard,
							pHotPix));
					}

					// A single image ends imaging and marks the toggle off. Live stream returns to
					// WaitingToStartExposure so the next cycle starts another exposure. Other
					// modes leave the status at DownloadingImage.
					switch (this.exposureMode.Value) {
						case CameraExposureMode.SingleImage:
							this.status.Value = CameraStatus.Standby;
							this.startStopImage.SetIsOn(false);
							break;
						case CameraExposureMode.LiveStream:
							this.status.Value = CameraStatus.WaitingToStartExposure;
							break;
					}

					Performance.App.Stop(IxsalinImagePerformanceSections.TimeToRetriveAndUpdateImage);
					Performance.App.FireUpdated();
				} else {
					DebugReporter.WriteMessage("Exposing!!");
				}
			}
		}
		#endregion

		#region Connect
		/// <summary>
		/// Refreshes the connected camera
		/// </summary>
		private void RefreshConnected() {
			DebugReporter.WriteMessage(string.Format("Connecting Camera {0}... ", this.handle));
			#region Is it connectbale?
			// A zero handle cannot connect, and an existing connection is not redone.
			if (handle == IntPtr.Zero) {
				DebugReporter.WriteMessage("Handle == Zero");
				return;
			}

			if (deviceConnection.IsConnected()) {
				DebugReporter.WriteMessage("Already Connected");
				return;
			}
			#endregion

			#region Connect
			// While the library is still connecting, the method returns with the status unchanged,
			// so OnCycle calls it again. Any state other than Connected or Connecting records a
			// failed connection.
			var state = artemisDLL.ConnectionState(handle);
			switch (state) {
				case ArtemisCameraConnectionState.Connected:
					deviceConnection.SetConnected();
					break;
				case ArtemisCameraConnectionState.Connecting:
					deviceConnection.SetConnecting();
					return;
				default:
					deviceConnection.SetFailedToConnect(string.Empty);
					this.status.Value = CameraStatus.ConnectFailed;
					break;
			}
			#endregion

			if (!deviceConnection.IsConnected()) return;

			#region Get Camera Information
			string str_Name;
			// Each required query below (name, serial, properties, colour properties) disconnects
			// and marks ConnectFailed if it fails, so later steps only run with complete camera
			// data.
			if (artemisDLL.CameraName(handle, out str_Name)) {
				name.Value = str_Name;
			} else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			string str_ser;
			if (artemisDLL.CameraSerialString(handle, out str_ser)) {
				this.serialNumber.Value = str_ser;
			} else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			ArtemisPropertiesWrapper artemisProperties;

			if (artemisDLL.Properties(handle, out artemisProperties)) {
				// The subframe limits are set to the full sensor size reported by the camera.
				subframe.SetCamera(artemisProperties.NPixelsX, artemisProperties.NPixelsY);

				protocol.Value = artemisProperties.Protocol;
				nPixelsX.Value = artemisProperties.NPixelsX;
				nPixelsY.Value = artemisProperties.NPixelsY;
				pixelMicronsX.Value = (double)artemisProperties.PixelMicronsX;
				pixelMicronsY.Value = (double)artemisProperties.PixelMicronsY;
				ccdFlags.Value = artemisProperties.CCDFlags;
				cameraflags.Value = artemisProperties.Cameraflags;
				description.Value = artemisProperties.Description;
				manufacturer.Value = artemisProperties.Manufacturer;
			} else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			this.cameraFamily.Value = artemisDLL.CameraFamily(handle);
			sensorName.Value = artemisDLL.SensorName(handle);

			ArtemisColourType colourTypetype;
			int bayerXOffset;
			int bayerYOffset;
			int offsetX;
			int offsetY;
			if (artemisDLL.ColourProperties(handle, out colourTypetype, out bayerXOffset, out bayerYOffset, out offsetX, out offsetY)) {
				// Only RGGB sensors count as colour. Any other pattern becomes Unknown, and the
				// colour checks in OnCycle and OnFastImage then treat it as mono.
				switch (colourTypetype) {
					case ArtemisColourType.ARTEMIS_COLOUR_NONE:
						colourType.Value = CameraColourType.Mono;
						break;
					case ArtemisColourType.ARTEMIS_COLOUR_RGGB:
						colourType.Value = CameraColourType.Colour;
						break;
					default:
						colourType.Value = CameraColourType.Unknown;
						break;
				}

				bayerOffsetX.Value = bayerXOffset;
				bayerOffsetY.Value = bayerYOffset;
			} else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			// The fast-frame callback is registered only for cameras that report fast mode.
			// Without it OnFastImage never runs.
			if (artemisDLL.HasFastMode(handle)) {
				artemisDLL.SetFastCallbackEx(handle, fastCallback);
			}
			#endregion

			#region Detect Auto Adjust Black
			artemisDLL.AutoAdjustBlackLevel(handle, false);
			#endregion

			#region Binning
			int maxXBin, maxYBin;
			artemisDLL.GetMaxBin(handle, out maxXBin, out maxYBin);
			// The bin selectors are limited using the maximum bins the camera reports.
			xBin.SetFrom(SmartRangeInt.CreateLinear(1, maxXBin, 1, 1));
			yBin.SetFrom(SmartRangeInt.CreateLinear(1, maxYBin, 1, 1));
			#endregion

			// Every child control receives the live handle. Some also receive capability flags
			// from the camera properties, so they can disable features the hardware lacks.
			amplifier.SetHandle(handle);

			cameraGain.SetHandle(handle);

			cameraSpecificOptions.SetHandle(handle, GetCsoOptions());

			columnRepair.SetHandle(handle);

			coolingControl.SetHandle(handle);

			darkModeControl.SetHandle(handle, artemisProperties.HasShutter());

			eepDevice.SetHandle(handle);

			filterWheel.Set(handle, (string)name, serialNumber.Value, artemisProperties.HasFilterWheel(), true);

			firmwareUploader.SetHandle(handle);

			guiderControl.SetHandle(handle, artemisProperties.HasGuidePort());

			hotPixels.SetHandle(handle);

			overlappedExposureControl.SetHandle(handle);

			previewModeControl.SetHandle(handle, artemisProperties.HasPreview());

			externalTriggerControl.SetHandle(handle, artemisProperties.HasExtTrigger());

			prechargeMonitor.SetHandle(handle);

			shutterControl.SetHandle(handle);

			voltageMonitor.SetHandle(handle);

			windowHeater.SetHandle(handle);

			// Start is enabled and the status becomes Standby only after every child has its
			// handle, which is when a connection has fully succeeded.
			handlesSet.Value = true;

			canStartImage.Value = true;

			status.Value = CameraStatus.Standby;
		}

		#endregion

		#region Disconnect
		/// <summary>
		/// Disconnects from the camera
		/// </summary>
		public void Disconnect() {
			// Repeated calls are harmless: after the first one the handle is zero and the method
			// returns at once.
			if (this.handle == IntPtr.Zero) {
				return;
			}
			// Any running exposure is stopped before the library disconnects the handle.
			this.StopImage();
			this.artemisDLL.Disconnect(this.handle);
			this.handle = IntPtr.Zero;
			deviceConnection.SetDisconnected();
			this.status.Value = CameraStatus.NotConnected;
		}
		#endregion

		#region Image Methods
		/// <summary>
		/// Only requests an exposure. OnCycle calls DoStartImage once the camera is idle and any
		/// external trigger allows it.
		/// </summary>
		private void StartImage() {
			Console.WriteLine("Start Image");
			DebugReporter.WriteMessage("Start Image");
			status.Value = CameraStatus.WaitingToStartExposure;

			fastModeImageManager.Imaging = true;
		}
        private int fastModeNmrImage = 0;
        private Stopwatch fastModeSW;
        private bool isFastLoop = false;
		/// <summary>
		/// Applies binning and the subframe, then starts either a fast live-stream exposure or a
		/// single exposure, and sets the time at which OnCycle begins looking for the frame.
		/// </summary>
		private void DoStartImage() {
			Performance.App.Start(IxsalinImagePerformanceSections.TotalTimeToInitialiseImageAndDoSomeStuff);

			artemisDLL.Bin(handle, xBin.Value.Value, yBin.Value.Value);

			artemisDLL.Subframe(handle, subframe.X.Value.Value, subframe.Y.Value.Value, subframe.Width.Value.Value, subframe.Height.Value.Value);

			// Colour binning on a colour sensor reads at 1x1. The requested bins are applied
			// later, from the BinningInfo attached to the image.
			switch (binningMode.Value) {
				case Ixsalin.Image.BinningMode.Normal:
					artemisDLL.Bin(handle, xBin.Value.Value, yBin.Value.Value);
					break;
				case Ixsalin.Image.BinningMode.Colour:
					if (ColourType.Value == CameraColourType.Colour) {
						artemisDLL.Bin(handle, 1, 1);
					} else {
						artemisDLL.Bin(handle, xBin.Value.Value, yBin.Value.Value);
					}
					break;
			}

			// Fast mode is used only for the Fast exposure speed in live-stream mode, and never
			// for cameras whose name contains "TE-". Counters and the rate stopwatch are reset so
			// the fps figures start fresh.
			if (CameraSpecificOptions.ExposureSpeed.Value.Value == (ushort)CameraSpecificOptionsExposureSpeed.Fast &&
				exposureMode.Value == CameraExposureMode.LiveStream
				&& !Name.Value.Contains("TE-")) {
				isFastLoop = true;
				fastModeNmrImage = 0;
				nImage = 0;
				fpsSW.Reset();
				artemisDLL.StartFastExposure(handle, (int)this.ExposureTime.Value.Value.TotalMilliseconds);
			} else {
				isFastLoop = false;
				// If the library refuses the exposure, imaging is switched off and the status
				// becomes Failed.
				if (!artemisDLL.StartExposure(handle, this.ExposureTime.Value.Value)) {
					startStopImage.DoOff();
					status.Value = CameraStatus.Failed;
					Performance.App.Stop(IxsalinImagePerformanceSections.TotalTimeToInitialiseImageAndDoSomeStuff);
					return;
				}
			}

			exposureStartTime.Value = timing.GetTime();
			// HDR modes take longer, so the expected end is scaled. CombinedExposure waits five
			// exposure times and CombinedGain waits two; for example, a 200 ms CombinedExposure is
			// polled from 1 s after the start.
			if (CameraSpecificOptions.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.CombinedExposure) {
				var time = TimeSpan.FromTicks(this.ExposureTime.Value.Value.Ticks*5);
				exposureEndTime.Value = exposureStartTime.Value + time;
			} else if (CameraSpecificOptions.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.CombinedGain) {
				var time = TimeSpan.FromTicks(this.ExposureTime.Value.Value.Ticks * 2);
				exposureEndTime.Value = exposureStartTime.Value + time;
			} else {
				exposureEndTime.Value = exposureStartTime.Value + this.exposureTime.Value.Value;
			}
			status.Value = CameraStatus.TakingImage;
			Performance.App.Stop(IxsalinImagePerformanceSections.TotalTimeToInitialiseImageAndDoSomeStuff);
		}

		/// <summary>
		/// Also reached from Disconnect and on image failure. The fast-mode cleanup runs only if
		/// the last exposure used the fast loop.
		/// </summary>
		private void StopImage() {
			DebugReporter.WriteMessage("Stop Image");
			this.artemisDLL.StopExposure(this.handle);

			Performance.App.StopNew(IxsalinImagePerformanceSections.TimeBetwenTakeAndFireAnImage);

			status.Value = CameraStatus.Standby;
			if (isFastLoop) {
				fastModeImageManager.Imaging = false;
				// Stopping the writer and setting FirstTime prepares the manager for the next fast
				// stream.
				fmsw.Stop();
                fastModeImageManager.FirstTime = true;
			}
		}
		#endregion

		public IntPtr Handle {
			get { return handle; }
		}

		public ISmartToggle StartStopImage {
			get { return startStopImage; }
		}

		/// <summary>
		/// Takes one mono exposure outside the state machine by blocking the calling thread. It
		/// waits for Idle, exposes, sleeps for the exposure time, then polls every millisecond for
		/// a ready image. It returns null if the exposure cannot start, the image fails, or the
		/// buffer pointer is zero.
		/// </summary>
		public IRawImage TakeQuickImage(TimeSpan time) {
			currentImageParams.SetFrom(this);

			while (artemisDLL.CameraState(handle) != ArtemisCameraState.Idle) {
				System.Threading.Thread.Sleep(1);
			}

			if (!artemisDLL.StartExposure(handle, time)) {
				return null;
			}

			System.Threading.Thread.Sleep(time);

			while (!artemisDLL.ImageReady(handle)) {
				if (artemisDLL.ImageFailed(handle)) {
					return null;
				}
				System.Threading.Thread.Sleep(1);
			}

			int x, y, w, h, bx, by;

			artemisDLL.GetImageData(handle, out x, out y, out w, out h, out bx, out by);

			IntPtr ptr = artemisDLL.ImageBuffer(handle);

			// Both branches only test whether the library returned a zero buffer pointer.
			if (Environment.Is64BitProcess) {
				if (ptr.ToInt64() == 0)
					return null;
			} else {
				if (ptr.ToInt32() == 0)
					return null;
			}

			// The pixels are copied out of the library's buffer, so the image does not depend on
			// that buffer after return.
			var data = PixelListHelper.MakeUShortCopy(ptr, w * h);

			// Pixel size is labelled 0.1 by 0.1 and the Bayer offsets as 0. Gain, offset, filter
			// and temperatures come from the settings copied at the start.
			return new RawImage(
				new ImageDetails(
					x, y, w, h, bx, by, 0.1, 
					0.1, time, timing.GetTime(), 0, 0, 
					currentImageParams.Gain.Value, 
					currentImageParams.Offset.Value, 
					currentImageParams.Filter.Value, 
					currentImageParams.SetTemp.Value, 
					currentImageParams.CCDTemp.Value),
				ImageType.Mono,
				data,
				BinningInfo.Standard,
				null);
		}

		#region Child Access
		/// <summary>
		/// The child accessors expose the controls created in the constructor. Those controls only
		/// talk to the camera after RefreshConnected hands them the handle.
		/// </summary>
		public IAmpControl Amplifier {
			get {
				return amplifier;
			}
		}

		public ICameraGain CameraGain {
			get {
				return cameraGain;
			}
		}

		public ICameraSpecificOptions CameraSpecificOptions {
			get {
				return cameraSpecificOptions;
			}
		}

		public ICoolingControl CoolingControl {
			get {
				return coolingControl;
			}
		}

		public ICameraColumnRepair ColumnRepair {
			get {
				return columnRepair;
			}
		}

		public IDarkModeControl DarkModeControl {
			get {
				return darkModeControl;
			}
		}

		public IEEPDevice EEPDevice {
			get {
				return eepDevice;
			}
		}

		public IFilterWheel FilterWheel {
			get {
				return filterWheel;
			}
		}

		public IFirmwareUploader FirmwareUploader {
			get {
				return firmwareUploader;
			}
		}

		public IGuiderControl GuiderControl {
			get {
				return guiderControl;
			}
		}

		public IOverlappedExposureControl OverlappedExposureControl {
			get {
				return overlappedExposureControl;
			}
		}

		public IPrechargeMonitor PrechargeMonitor {
			get {
				return prechargeMonitor;
			}
		}

		public IPreviewModeControl PreviewModeControl {
			get {
				return previewModeControl;
			}
		}

		public IExternalTriggerControl ExternalTriggerControl {
			get {
				return externalTriggerControl;
			}
		}

		public ICameraShutterControl ShutterControl {
			get {
				return shutterControl;
			}
		}

		public IVoltageMonitor VoltageMonitor {
			get {
				return voltageMonitor;
			}
		}

		public IWindowHeater WindowHeater {
			get {
				return windowHeater;
			}
		}
		#endregion

		#region Cso
		/// <summary>
		/// Chooses the option labels offered to CameraSpecificOptions from the camera name read
		/// during connection. The first group is names containing ChemiMOS or exactly iBright C9.
		/// The second is Apx, TFS, DORVILIA or exactly iBright C9R. Every other camera falls into
		/// the third group.
		/// </summary>
		private Dictionary<ushort, SimpleArray<string>> GetCsoOptions() {
			var csoOptions = new Dictionary<ushort, SimpleArray<string>>();

			if (name.Value.Contains("ChemiMOS") || name.Value.Equals("iBright C9")) {
				csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_ExposureSpeed, new SimpleArray<string> {
					{"Long Exposure", true},
					{"Short Exposure", true},
					{"Fast", true},
					{"Auto", true}
				});

				csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_GOPresetMode, new SimpleArray<string> {
					{"Custom", true},
					{"Maximise Full Well", true},
					{"Optimise Sensitivity", true},
					{"Minimise Read Noise", true}
				});
			} else
			if (name.Value.Contains("Apx") || name.Value.Contains("TFS") || name.Value.Equals("iBright C9R") || name.Value.Contains("DORVILIA")) {
				csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_ExposureSpeed, new SimpleArray<string> {
					{"Long Exposure", true}, {"Short Exposure", true}, {"Fast", true}, {"Auto", true}});

				csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_GOPresetMode, new SimpleArray<string> {
					{"Custom", true}, {"Low", true}, {"Med", true}, {"High", true}});
			} else {
				csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_ExposureSpeed, new SimpleArray<string> {
					{"PowerSave", true},
					{"Normal", true},
					{"Fast", true}
				});

				csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_GOPresetMode, new SimpleArray<string> {
					{"Custom", true},
					{"Low", true},
					{"Med", true},
					{"High", true}
				});
			}

			// The readout-mode labels are the same for every camera, whichever name group matched.
			csoOptions.Add(Ixsalin.Image.CameraSpecificOptions.ID_ReadoutModeTE, new SimpleArray<string>(new string[] { 
                "Lowest Noise", 
                "Low Noise",
                "Preview"
            }));

			return csoOptions;
		}
		#endregion
	}
}
