/*
 * Wraps one camera handle opened through IArtemisDLL and presents it through IASCOMCamera. The
 * constructor reads the sensor geometry, colour layout, cooling capabilities and optional gain and
 * offset once, and keeps them in fields. Most getters then check the connection and return the
 * cached value, while camera state, binning, temperatures, cooler status and image data are
 * queried from the DLL on every call. StartX, StartY, NumX and NumY are only stored when set.
 * StartExposure validates them together with binning and pushes them to the DLL, and only after
 * that do ImageReady and ImageArrayVariant yield an image. CoolerOn, SetCCDTemperature and
 * SetCooler share targetCCDTemp and isCooling.
 */
namespace CameraDriver.Core.Model
{
    using Ixsalin.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// ASCOMCamera.
    /// </summary>
    public class ASCOMCamera : IASCOMCamera
    {
        /// <summary>
        /// ARTEMIS DLL Handle.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// ARTEMIS DLL.
        /// </summary>
        private IArtemisDLL dll;

        /// <summary>
        /// Camera X size.
        /// </summary>
        private int cameraXSize;
        
        /// <summary>
        /// Camera Y size.
        /// </summary>
        private int cameraYSize;
        
        /// <summary>
        /// Can fast read.
        /// </summary>
        private bool canFastReadout;

        /// <summary>
        /// Can pulse guide?
        /// </summary>
        private bool canPulseGuide;
        
        /// <summary>
        /// Minimial exposure time.
        /// </summary>
        private double exposureMin;
        
        /// <summary>
        /// Maxmial exposure time.
        /// </summary>
        private double exposureMax;
        
        /// <summary>
        /// Has a shutter, mechanical or software?
        /// </summary>
        private bool hasShutter;
        
        /// <summary>
        /// Is preview or not?
        /// </summary>
        private bool isPreview;
        
        /// <summary>
        /// IS pulse Guiding?
        /// </summary>
        private bool isPulseGuiding;

        /// <summary>
        /// Maximum x bin.
        /// </summary>
        private int maxBinX;
        
        /// <summary>
        /// Maximum y bin.
        /// </summary>
        private int maxBinY;
        
        /// <summary>
        /// Number of x pixels.
        /// </summary>
        private int numX;
        
        /// <summary>
        /// Number of y pixels.
        /// </summary>
        private int numY;
        
        /// <summary>
        /// x start.
        /// </summary>
        private int startX;
        
        /// <summary>
        /// y start.
        /// </summary>
        private int startY;
        
        /// <summary>
        /// Pixel size x.
        /// </summary>
        private double pixelSizeX;
        
        /// <summary>
        /// Pixel size y.
        /// </summary>
        private double pixelSizeY;

        /// <summary>
        /// Readout modes.
        /// </summary>
        private ArrayList readoutModes;
        
        /// <summary>
        /// Get the sensor name.
        /// </summary>
        private string sensorName;

        /// <summary>
        /// Get the sensor type.
        /// </summary>
        private ASCOM.DeviceInterface.SensorType sensorType;

        /// <summary>
        /// Exposure duration.
        /// </summary>
        private double exposureDuration;

        /// <summary>
        /// Exposure time.
        /// </summary>
        private DateTime? lastExposureStartTime;

        /// <summary>
        /// High priority?
        /// </summary>
        private bool highPriority;

        /// <summary>
        /// Is colour.
        /// </summary>
        private bool isColour;
        
        /// <summary>
        /// Bayer x offset.
        /// </summary>
        private short bayerOffsetX;
        
        /// <summary>
        /// Bayer y offset.
        /// </summary>
        private short bayerOffsetY;
        
        /// <summary>
        /// Temperature sensors.
        /// </summary>
        private int nSensor;

        /// <summary>
        /// Has cooling?
        /// </summary>
        private bool hasCooling;
        
        /// <summary>
        /// Can get cooler?
        /// </summary>
        private bool canGetCoolerPower;
        
        /// <summary>
        /// Can set cooler temperature?
        /// </summary>
        private bool canSetCCDTemperature;
        
        /// <summary>
        /// Target ccd temperature.
        /// </summary>
        private double targetCCDTemp;
        
        /// <summary>
        /// Is cooling?
        /// </summary>
        private bool isCooling;
        
        /// <summary>
        /// Has gain.
        /// </summary>
        private bool hasGain;
        
        /// <summary>
        /// Gain.
        /// </summary>
        private short gain;

        /// <summary>
        /// Minimum gain.
        /// </summary>
        private short? gainMin;

        /// <summary>
        /// Maximum gain.
        /// </summary>
        private short? gainMax;

        /// <summary>
        /// Has offset?
        /// </summary>
        private bool hasOffset;
        
        /// <summary>
        /// Offset.
        /// </summary>
        private int offset;
        
        /// <summary>
        /// Minimum offset.
        /// </summary>
        private int? offsetMin;

        /// <summary>
        /// Maximum offset.
        /// </summary>
        private int? offsetMax;

        /// <summary>
        /// Initializes a new instance of the ASCOMCamera class.
        /// </summary>
        /// <param name="handle">
        /// Handle for the camera.
        /// </param>
        /// <param name="dll">
        /// Associated DLL.
        /// </param>
        public ASCOMCamera(IntPtr handle, IArtemisDLL dll)
        {
            // The handle is passed as the first argument of every later DLL call, so it decides
            // which connected camera each member talks to.
            this.handle = handle;
            this.dll = dll;

            global::ArtemisDLL.NET.ArtemisPropertiesWrapper properties;

            // Properties fills the wrapper once. Sensor size, pixel pitch and the preview,
            // guide-port and shutter capabilities are copied from it here and are never re-read by
            // this class.
            dll.Properties(handle, out properties);
            this.cameraXSize = properties.NPixelsX;
            this.cameraYSize = properties.NPixelsY;
            this.pixelSizeX = properties.PixelMicronsX;
            this.pixelSizeY = properties.PixelMicronsY;
            this.canFastReadout = ArtemisPropertiesHelper.HasPreview(properties);
            this.canPulseGuide = ArtemisPropertiesHelper.HasGuidePort(properties);
            this.hasShutter = ArtemisPropertiesHelper.HasShutter(properties);
            // Cameras with a shutter get a 0.2 s minimum and others 0.001 s. The same value is
            // returned as ExposureResolution and is the lower bound StartExposure enforces for
            // light frames.
            this.exposureMin = this.hasShutter ? 0.2 : 0.001;
            this.exposureMax = 3600.0;
            this.isPreview = false;
            this.isPulseGuiding = false;
            // The binning limit is fixed at 8 on both axes for every camera; StartExposure rejects
            // anything above it through CheckRange.
            this.maxBinX = 8;
            this.maxBinY = 8;
            // The subframe defaults to the whole sensor from origin (0,0). StartExposure
            // multiplies these values by the binning, so the default is only valid at 1x1. With
            // binning 2, NumX must be halved, or the frame end falls outside the sensor and
            // StartExposure throws.
            this.numX = this.cameraXSize;
            this.numY = this.cameraYSize;
            this.startX = 0;
            this.startY = 0;

            // Holds a single entry, at index 0, which is the only value the ReadoutMode setter
            // accepts.
            this.readoutModes = new ArrayList { "Default" };

            // The sensor name is derived from the description string by substring matching. It
            // must be computed before GetSensorType, which depends on it.
            GetSensorName(properties.Description, out sensorName);
            
            // Exposure > 0-> Normal exposure 
            // EXposure < 0-> Exposure not initiated
            this.exposureDuration = -1.0;

            this.highPriority = false;

            // Other properties.
            global::ArtemisDLL.NET.ArtemisColourType colourType;
            int normalOffsetX, normalOffsetY, previewOffsetX, previewOffsetY;
            // Of the six outputs, only the colour type and the two Bayer offsets are kept in
            // fields.
            dll.ColourProperties(
                handle,
                out colourType,
                out normalOffsetX,
                out normalOffsetY,
                out previewOffsetX,
                out previewOffsetY);
            // Only the Bayer colour type counts as colour. Any other type makes the camera
            // monochrome, and the BayerOffset getters then return 0 whatever offsets were read.
            this.isColour = colourType == global::ArtemisDLL.NET.ArtemisColourType.ARTEMIS_COLOUR_RGGB;
            // Uses the name set just above, so the order of these two calls matters.
            GetSensorType(sensorName, isColour, out sensorType);
            // The offsets are narrowed to short to match the ASCOM property type.
            this.bayerOffsetX = (short)normalOffsetX;
            this.bayerOffsetY = (short)normalOffsetY;

            // Forces 1x1 binning so that the full-sensor NumX and NumY defaults set above are
            // consistent with the camera's actual binning.
            dll.Bin(handle, 1, 1);

            // Cooling is considered present when at least one temperature sensor exists.
            // CCDTemperature reads sensor index 0, and HeatSinkTemperature needs a second sensor
            // at index 1.
            dll.GetNmrTemperatureSensors(handle, out nSensor);
            this.hasCooling = nSensor > 0;
            int flags;
            int level;
            int minLevel;
            int maxLevel;
            int setPoint;
            // These flags are read once here for the capability booleans; later cooler members
            // call CoolingInfo again to get current flags. Power is readable if bit 8 or bit 16 is
            // set, while setpoint control needs bit 16. For example, flags = 24 enables both, and flags
            // = 8 enables power reading only.
            dll.CoolingInfo(handle, out flags, out level, out minLevel, out maxLevel, out setPoint);
            this.canGetCoolerPower =
                CheckBits(flags, (int)ArtemisCoolerFlags.SelectablePower) |
                CheckBits(flags, (int)ArtemisCoolerFlags.SetPointCooling);
            this.canSetCCDTemperature =
                CheckBits(flags, (int)ArtemisCoolerFlags.SetPointCooling);
            // The target starts at 0 and the cooler is considered off until CoolerOn or
            // SetCCDTemperature turns it on.
            this.targetCCDTemp = 0;
            this.isCooling = false;

            ushort gain;
            ushort gainMin;
            ushort gainMax;

            ushort off;
            ushort offMin;
            ushort offMax;

            // Option 6 is read as the offset with its limits. If the call does not return OK,
            // hasOffset stays false and the nullable limits stay null, so Offset, OffsetMin and
            // OffsetMax all throw not-implemented.
            if (dll.CameraSpecificOptionGet(handle, Ixsalin.Image.CameraSpecificOptions.ID_GOCustomOffset, out offMin, out offMax, out off) == ArtemisError.OK)
            {
                this.hasOffset = true;
                this.offsetMin = offMin;
                this.offsetMax = offMax;
                this.offset = off;
            }

            // Option 5 is handled the same way for gain. The ushort values are cast to short, so a
            // value above 32767, such as 40000, becomes negative (-25536).
            if (dll.CameraSpecificOptionGet(handle, Ixsalin.Image.CameraSpecificOptions.ID_GOCustomGain, out gainMin, out gainMax, out gain) == ArtemisError.OK)
            {
                this.hasGain = true;
                this.gainMin = (short)gainMin;
                this.gainMax = (short)gainMax;
                this.gain = (short)gain;
            }
        }

        /// <summary>
        /// Check bits.
        /// </summary>
        /// <param name="flags">
        /// Overall flags.
        /// </param>
        /// <param name="bits">
        /// Segment flags.
        /// </param>
        /// <returns>
        /// <c>true</c> if a match; else <c>false</c>.
        /// </returns>
        private static bool CheckBits(int flags, int bits)
        {
            // Returns true only when every bit of the mask is set in flags. For example, flags
            // 0x18 with bits 16 gives 0x10 == 0x10, which is true, while bits 0x30 gives 0x10 !=
            // 0x30, which is false. All callers here pass single-bit masks.
            return (flags & bits) == bits;
        }

        /// <summary>
        /// Set the cooler.
        /// </summary>
        /// <param name="value">
        /// Value to apply.
        /// </param>
        private void SetCooler(bool value)
        {
            int flags;
            int level;
            int minLevel;
            int maxLevel;
            int setPoint;

            // Flags are re-read from the DLL on every call rather than taken from the constructor,
            // so the chosen branch follows the camera's current capabilities.
            dll.CoolingInfo(
                handle,
                out flags,
                out level,
                out minLevel,
                out maxLevel,
                out setPoint);

            if (value)
            {
                // The branches are tried in priority order. When bit 16 is set, the stored target
                // temperature, converted to an int by Equation.ClosestInt, is sent. That is why
                // SetCCDTemperature stores targetCCDTemp before it calls this method.
                if (CheckBits(flags, (int)ArtemisCoolerFlags.SetPointCooling))
                {
                    dll.SetCooling(handle, Ixsalin.Core.Equation.ClosestInt(this.targetCCDTemp));
                }
                else if (CheckBits(flags, (int)ArtemisCoolerFlags.SelectablePower))
                {
                    // Set to maximum.
                    dll.SetCooling(handle, maxLevel);
                }
                else if (CheckBits(flags, (int)ArtemisCoolerFlags.OnOffControl))
                {
                    // Without bit 16, both bit 8 and bit 4 send maxLevel itself as the
                    // SetCooling argument instead of a temperature.
                    dll.SetCooling(handle, maxLevel);
                }
                else
                {
                    // Reached when no control bit is set. The exception skips the isCooling
                    // assignment below, so the cached state stays as it was.
                    throw new ASCOM.PropertyNotImplementedException("CoolerOn", true);
                }
            }
            else
            {
                // Switching off only sends CoolerWarmUp when bit 64 is set. Otherwise nothing goes
                // to the camera, but isCooling is still cleared below.
                if (CheckBits(flags, (int)ArtemisCoolerFlags.CoolerOn))
                {
                    dll.CoolerWarmUp(handle);
                }
            }
            
            // Records the last requested state. SetCCDTemperature reads it to decide whether a new
            // target must be applied to the camera immediately.
            this.isCooling = value;
        }
        
        /// <summary>
        /// Get the sensor name.
        /// </summary>
        /// <param name="description">
        /// String description.
        /// </param>
        /// <param name="sensorName">
        /// Description.
        /// </param>
        private static void GetSensorName(string description, out string sensorName)
        {
            // The matching is case-sensitive and the first hit wins, so the order of the tests
            // matters. Description must not be null, because Contains is called on it. An
            // unmatched description in this branch is embedded in the returned name, unlike the
            // other branches.
            if (description.Contains("Art"))
            {
                // Artemis.
                if (description.Contains("254"))
                {
                    sensorName = "ICX254";
                }
                else if (description.Contains("255"))
                {
                    sensorName = "ICX255";
                }
                else if (description.Contains("424"))
                {
                    sensorName = "ICX424";
                }
                else if (description.Contains("429"))
                {
                    sensorName = "ICX429";
                }
                else if (description.Contains("285"))
                {
                    sensorName = "ICX285";
                }
                else
                {
                    sensorName = "Unknown " + description;
                }
            }
            else if (description.Contains("ATK"))
            {
                // Here only the presence of "HR" chooses between the two names.
                sensorName = description.Contains("HR") ? "ICX285" : "ICX429";
            }
            else if (description.Contains("IXSALIN"))
            {
                // Ixsalin.
                if (description.Contains("16IC-S"))
                {
                    // This test must stay ahead of the plain "16IC" test below, because every
                    // description containing "16IC-S" also contains "16IC" and would otherwise be
                    // misnamed.
                    sensorName = "ICX415";
                }
                else if (description.Contains("16IC"))
                {
                    sensorName = "ICX424";
                }
                else if (description.Contains("314E"))
                {
                    sensorName = "ICX205";
                }
                else if (description.Contains("314L") || description.Contains("414"))
                {
                    // Two different substrings map to the same sensor name.
                    sensorName = "ICX285";
                }
                else if (description.Contains("320"))
                {
                    sensorName = "ICX274";
                }
                else if (description.Contains("383"))
                {
                    sensorName = "KAF8300";
                }
                else if (description.Contains("4000"))
                {
                    sensorName = "KAI04022";
                }
                else if (description.Contains("11000"))
                {
                    sensorName = "KAI11002";
                }
                else if (description.Contains("Titan"))
                {
                    sensorName = "ICX424";
                }
                else if (description.Contains("4120"))
                {
                    sensorName = "ICX834AQG";
                }
                else if (description.Contains("One-9") || description.Contains("490"))
                {
                    sensorName = "ICX814";
                }
                else if (description.Contains("One-6") || description.Contains("460"))
                {
                    sensorName = "ICX694";
                }
                else if (description.Contains("428"))
                {
                    sensorName = "ICX674";
                }
                else if (description.Contains("16200"))
                {
                    sensorName = "KAF16200";
                }
                else
                {
                    // An unmatched description in this branch yields plain "Unknown" without the
                    // description text.
                    sensorName = "Unknown";
                }
            }
            else
            {
                sensorName = "Unknown";
            }
        }

        /// <summary>
        /// Get the sensor type.
        /// </summary>
        /// <param name="sensorName">
        /// Sensor name.
        /// </param>
        /// <param name="isColour">
        /// Is colour?
        /// </param>
        /// <param name="sensorType">
        /// Sensor type output.
        /// </param>
        private static void GetSensorType(string sensorName, bool isColour, out ASCOM.DeviceInterface.SensorType sensorType)
        {
            // For monochrome cameras the name is ignored entirely.
            if (!isColour)
            {
                sensorType = ASCOM.DeviceInterface.SensorType.Monochrome;
            }
            else
            {
                // Among colour cameras, only the exact name "ICX429" gives CMYG. Every other name,
                // including the "Unknown" results, falls back to RGGB.
                sensorType = sensorName == "ICX429" ? ASCOM.DeviceInterface.SensorType.CMYG : ASCOM.DeviceInterface.SensorType.RGGB;
            }
        }

        /// <summary>
        /// Check the range.
        /// </summary>
        /// <param name="name">
        /// The name to include in the exception.
        /// </param>
        /// <param name="value">
        /// The value to test against the min/max.
        /// </param>
        /// <param name="min">
        /// The minimum.
        /// </param>
        /// <param name="max">
        /// The maximum.
        /// </param>
        private void CheckRange(string name, double value, double min, double max)
        {
            // Both bounds are inclusive. CheckRange("BinX", 8, 1, 8) passes, while 9 or 0 throws
            // InvalidValueException, with the bounds formatted in the current culture as "min to
            // max".
            if (value > max || value < min)
            {
                throw new ASCOM.InvalidValueException(
                    name,
                    value.ToString(CultureInfo.CurrentCulture),
                    string.Format(CultureInfo.CurrentCulture, "{0} to {1}", min, max));
            }
        }

        /// <summary>
        /// Disconnect from the driver.
        /// </summary>
        public void Disconnect()
        {
            // No connection check is made first, and nothing in this class is reset afterwards;
            // the chooser replaces the instance with its empty placeholder.
            this.dll.Disconnect(this.handle);
        }

        /// <summary>
        /// Check the connection.
        /// </summary>
        private void CheckConnected()
        {
            // Every call asks the DLL, so a camera that drops out mid-session makes the next
            // checked member throw NotConnectedException instead of using the stale handle.
            if (!this.dll.IsConnected(this.handle))
            {
                throw new ASCOM.NotConnectedException();
            }
        }

        /// <summary>
        /// Abort current exposre.
        /// </summary>
        public void AbortExposure()
        {
            this.CheckConnected();
            this.dll.AbortExposure(this.handle);
        }

        /// <summary>
        /// Gets bayer offset x.
        /// </summary>
        public short BayerOffsetX
        {
            get 
            {
                this.CheckConnected();
                // Monochrome cameras always report 0, even if ColourProperties returned non-zero
                // offsets.
                if (!this.isColour)
                {
                    return 0;
                }

                return this.bayerOffsetX;
            }
        }

        /// <summary>
        /// Gets m_BayerOffset_y.
        /// </summary>
        public short BayerOffsetY
        {
            get 
            {
                this.CheckConnected();
                if (!this.isColour)
                {
                    return 0;
                }

                return this.bayerOffsetY;
            }
        }

        /// <summary>
        /// Gets or sets m_Binning_x.
        /// </summary>
        public short BinX
        {
            get
            {
                this.CheckConnected();
                int binx;
                int biny;

                // Binning is read from the camera on each call rather than cached, and only the
                // requested axis is returned.
                this.dll.GetBin(this.handle, out binx, out biny);

                return (short)binx;
            }

            set
            {
                this.CheckConnected();

                // The current Y binning is re-read through the BinY getter, because Bin takes both
                // axes. A false result from Bin becomes InvalidValueException. The value is not
                // compared with MaxBinX here; StartExposure does that.
                if (!this.dll.Bin(this.handle, value, this.BinY))
                {
                    throw new ASCOM.InvalidValueException();
                }
            }
        }

        /// <summary>
        /// Gets or sets m_Binning_y.
        /// </summary>
        public short BinY
        {
            get
            {
                this.CheckConnected();
                int binx;
                int biny;

                this.dll.GetBin(this.handle, out binx, out biny);

                return (short)biny;
            }

            set
            {
                this.CheckConnected();
                // This mirrors BinX: the other axis is read back so that only Y changes.
                if (!this.dll.Bin(this.handle, this.BinX, value))
                {
                    throw new ASCOM.InvalidValueException();
                }
            }
        }

        /// <summary>
        /// Gets m_Temperature.
        /// </summary>
        public double CCDTemperature
        {
            get
            {
                this.CheckConnected();
                // A camera without temperature sensors throws InvalidValueException here rather
                // than not-implemented.
                if (!this.hasCooling)
                {
                    throw new ASCOM.InvalidValueException();
                }

                double temperature;
                // Sensor index 0 is taken as the CCD temperature, and a false return becomes
                // InvalidValueException.
                if (!this.dll.GetTemperatureSensorInfo(this.handle, 0, out temperature))
                {
                    throw new ASCOM.InvalidValueException();
                }

                return temperature;
            }
        }

        /// <summary>
        /// Gets camera_state.
        /// </summary>
        public ASCOM.DeviceInterface.CameraStates CameraState
        {
            get
            {
                this.CheckConnected();
                // Both Reading and Finished map to cameraReading. Any state not listed, including
                // values added later, is reported as cameraError.
                switch (this.dll.CameraState(this.handle))
                {
                    case ArtemisCameraState.Idle:
                        return ASCOM.DeviceInterface.CameraStates.cameraIdle;
                    case ArtemisCameraState.Waiting:
                        return ASCOM.DeviceInterface.CameraStates.cameraWaiting;
                    case ArtemisCameraState.Exposing:
                        return ASCOM.DeviceInterface.CameraStates.cameraExposing;
                    case ArtemisCameraState.Reading:
                    case ArtemisCameraState.Finished:
                        return ASCOM.DeviceInterface.CameraStates.cameraReading;
                    case ArtemisCameraState.Downloading:
                        return ASCOM.DeviceInterface.CameraStates.cameraDownload;
                    default:
                        return ASCOM.DeviceInterface.CameraStates.cameraError;
                }
            }
        }

        /// <summary>
        /// Gets m_CameraXSize.
        /// </summary>
        public int CameraXSize
        {
            get
            {
                this.CheckConnected();
                return this.cameraXSize;
            }
        }

        /// <summary>
        /// Gets m_CameraYSize.
        /// </summary>
        public int CameraYSize
        {
            get
            {
                this.CheckConnected();
                return this.cameraYSize;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanAbortExposure.
        /// </summary>
        public bool CanAbortExposure
        {
            get
            {
                this.CheckConnected();
                // Always reported as supported, because AbortExposure and StopExposure forward
                // directly to the DLL without any capability test.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanAsymmetricBin.
        /// </summary>
        public bool CanAsymmetricBin
        {
            get
            {
                this.CheckConnected();
                // BinX and BinY are set independently through Bin, so unequal values are allowed.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanFastReadout.
        /// </summary>
        public bool CanFastReadout
        {
            get
            {
                this.CheckConnected();
                return this.canFastReadout;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanGetCoolerPower.
        /// </summary>
        public bool CanGetCoolerPower
        {
            get
            {
                this.CheckConnected();
                return this.canGetCoolerPower;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanPulseGuide.
        /// </summary>
        public bool CanPulseGuide
        {
            get
            {
                this.CheckConnected();
                return this.canPulseGuide;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanSetCCDTemperature.
        /// </summary>
        public bool CanSetCCDTemperature
        {
            get
            {
                this.CheckConnected();
                return this.canSetCCDTemperature;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_CanStopExposure.
        /// </summary>
        public bool CanStopExposure
        {
            get
            {
                this.CheckConnected();
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether m_CoolerOn.
        /// </summary>
        public bool CoolerOn
        {
            get
            {
                this.CheckConnected();

                int flags;
                int level;
                int minLevel;
                int maxLevel;
                int setPoint;

                // Status comes from live flags rather than from isCooling. The cooler is on when
                // bit 64 is set and bit 32 is clear: flags 64 gives true, 96 gives false, and 0
                // gives false.
                this.dll.CoolingInfo(
                    this.handle,
                    out flags,
                    out level,
                    out minLevel,
                    out maxLevel,
                    out setPoint);

                return CheckBits(flags, (int)ArtemisCoolerFlags.CoolerOn) && !CheckBits(flags, (int)ArtemisCoolerFlags.Warming);
            }

            set
            {
                this.CheckConnected();

                int flags;
                int level;
                int minLevel;
                int maxLevel;
                int setPoint;

                this.dll.CoolingInfo(
                    this.handle,
                    out flags,
                    out level,
                    out minLevel,
                    out maxLevel,
                    out setPoint);

                // Switching needs bit 2 in the current flags. Without it, the property is not
                // implemented for this camera; with it, SetCooler chooses the actual command.
                if (CheckBits(flags, (int)ArtemisCoolerFlags.Controllable))
                {
                    this.SetCooler(value);
                }
                else
                {
                    throw new ASCOM.PropertyNotImplementedException();
                }
            }
        }

        /// <summary>
        /// Gets m_CoolerPower.
        /// </summary>
        public double CoolerPower
        {
            get
            {
                this.CheckConnected();

                int flags;
                int level;
                int minLevel;
                int maxLevel;
                int setPoint;

                this.dll.CoolingInfo(
                    this.handle,
                    out flags,
                    out level,
                    out minLevel,
                    out maxLevel,
                    out setPoint);

                // The power is level scaled by maxLevel into a percentage. For
                // example, 128 * 100 / 255 gives about 50.2. It is only computed while bit 64 or
                // bit 32 is set, and otherwise 0 is returned.
                if (CheckBits(flags, (int)ArtemisCoolerFlags.CoolerOn) || CheckBits(flags, (int)ArtemisCoolerFlags.Warming))
                {
                    return level * 100.0 / maxLevel;
                }
                
                return 0;
            }
        }

        /// <summary>
        /// Gets m_ElectronsPerADU. 
        /// This is not documented in the ASCOM driver.
        /// </summary>
        public double ElectronsPerADU
        {
            get
            {
                this.CheckConnected();
                // The connection is checked first, so a disconnected camera reports
                // NotConnectedException rather than not-implemented.
                throw new ASCOM.PropertyNotImplementedException("ElectronsPerADU", false);
            }
        }

        /// <summary>
        /// Gets m_ExposureMax.
        /// </summary>
        public double ExposureMax
        {
            get
            {
                this.CheckConnected();
                return this.exposureMax;
            }
        }

        /// <summary>
        /// Gets m_ExposureMin.
        /// </summary>
        public double ExposureMin
        {
            get
            {
                this.CheckConnected();
                return this.exposureMin;
            }
        }

        /// <summary>
        /// Gets m_ExposureResolution.
        /// </summary>
        public double ExposureResolution
        {
            get
            {
                this.CheckConnected();
                // The resolution reported is the same value as ExposureMin, which is 0.2 s or
                // 0.001 s depending on the shutter.
                return this.exposureMin;
            }
        }

        /// <summary>
        /// Gets or sets m_FastReadout.
        /// </summary>
        public bool FastReadout
        {
            get
            {
                this.CheckConnected();
                if (this.canFastReadout)
                {
                    // Returns the value last written through this setter, or false if it was never
                    // set; the DLL is not queried.
                    return this.isPreview;
                }
                else
                {
                    throw new ASCOM.PropertyNotImplementedException("FastReadout", false);
                }
            }

            set
            {
                this.CheckConnected();
                if (this.canFastReadout)
                {
                    // The DLL is called before the field is updated, so if SetPreview throws, the
                    // cached flag keeps its old value.
                    this.dll.SetPreview(this.handle, value);
                    this.isPreview = value;
                }
                else
                {
                    throw new ASCOM.PropertyNotImplementedException("FastReadout", false);
                }
            }
        }

        /// <summary>
        /// Gets m_FullWellCapacity.
        /// This is not documented in the ASCOM driver.
        /// </summary>
        public double FullWellCapacity
        {
            get
            {
                this.CheckConnected();
                throw new ASCOM.PropertyNotImplementedException("FullWellCapacity", false);
            }
        }

        /// <summary>
        /// Gets m_Gain.
        /// </summary>
        public short Gain
        {
            get
            {
                // hasGain is tested before the connection, so a camera without gain support throws
                // not-implemented even while disconnected.
                if (this.hasGain)
                {
                    this.CheckConnected();
                    // Returns the value read at construction or the last value set successfully;
                    // unlike Offset, it is not re-read from the camera.
                    return this.gain;
                }

                throw new ASCOM.PropertyNotImplementedException("Gain", false);
            }

            set
            {
                if (this.hasGain)
                {
                    this.CheckConnected();

                    // The short is cast to ushort, so -1 becomes 65535. It is not compared with
                    // GainMin or GainMax here, and the cache is only updated when the DLL returns
                    // OK.
                    if (dll.CameraSpecificOptionSet(this.handle, Ixsalin.Image.CameraSpecificOptions.ID_GOCustomGain, (ushort)value) == ArtemisError.OK)
                    {
                        this.gain = value;
                        return;
                    }
                    else
                    {
                        throw new ASCOM.DriverException("Gain: Failed to set gain");
                    }
                }

                throw new ASCOM.PropertyNotImplementedException("Gain", true);
            }
        }

        /// <summary>
        /// Gets m_GainMin.
        /// </summary>
        public short GainMin
        {
            get
            {
                this.CheckConnected();
                // The limit is null when the option 5 query failed in the constructor.
                if (!this.gainMin.HasValue)
                {
                    throw new ASCOM.PropertyNotImplementedException("GainMin", false);
                }

                return this.gainMin.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets m_GainMax.
        /// </summary>
        public short GainMax
        {
            get
            {
                this.CheckConnected();
                if (!this.gainMax.HasValue)
                {
                    throw new ASCOM.PropertyNotImplementedException("GainMax", false);
                }

                return this.gainMax.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets m_Gains.
        /// </summary>
        public ArrayList Gains
        {
            get
            {
                this.CheckConnected();
                throw new ASCOM.PropertyNotImplementedException("Gains", false);
            }
        }

        /// <summary>
        /// Gets m_bHasShutter.
        /// </summary>
        public bool HasShutter
        {
            get
            {
                this.CheckConnected();
                return this.hasShutter;
            }
        }

        /// <summary>
        /// Gets m_HeatSinkTemperature.
        /// </summary>
        public double HeatSinkTemperature
        {
            get
            {
                this.CheckConnected();

                int flags;
                int level;
                int minLevel;
                int maxLevel;
                int setPoint;

                this.dll.CoolingInfo(
                    this.handle,
                    out flags,
                    out level,
                    out minLevel,
                    out maxLevel,
                    out setPoint);

                // When bit 16 is clear, 0 is returned before the sensor count is looked at. Only
                // cameras with that bit and fewer than two sensors throw not-implemented.
                if (!CheckBits(flags, (int)ArtemisCoolerFlags.SetPointCooling))
                {
                    return 0;
                }

                if (this.nSensor < 2)
                {
                    throw new ASCOM.PropertyNotImplementedException("HeatSinkTemperature", false);
                }

                double temperature = 0;
                // Sensor index 1 is read as the heat-sink temperature.
                this.dll.GetTemperatureSensorInfo(this.handle, 1, out temperature);
                return temperature;
            }
        }

        /// <summary>
        /// Gets m_ImageArrayVariant.
        /// </summary>
        public unsafe object ImageArrayVariant
        {
            get
            {
                this.CheckConnected();
                // ImageReady is a live DLL query. Without a ready image, the getter throws
                // InvalidOperationException and never touches the buffer.
                if (this.ImageReady)
                {
                    try
                    {
                        int left;
                        int top;
                        int xSize;
                        int ySize;
                        int binx;
                        int biny;

                        // The dimensions come from the image actually held by the DLL, not from
                        // NumX or NumY, so the array always matches the buffer contents. Only
                        // xSize and ySize are used below.
                        this.dll.GetImageData(
                            this.handle,
                            out left,
                            out top,
                            out xSize,
                            out ySize,
                            out binx,
                            out biny);

                        // An object[,] is built, so every pixel is stored boxed as a ushort. It is
                        // indexed [x, y], column first, as ASCOM image arrays are.
                        Array imageArray = new object[xSize, ySize];
                        // The buffer is treated as row-major 16-bit pixels, so pixel (x, y) lies
                        // at element y * xSize + x. It must hold at least xSize * ySize values.
                        var bufferPtr = (ushort*)(void*)this.dll.ImageBuffer(this.handle);

                        for (int x = 0; x < xSize; ++x)
                        {
                            // Each column starts at element x of row 0 and moves down by adding
                            // xSize. With xSize 4 and x 1, the elements read are 1, 5, 9 and so
                            // on.
                            var p = bufferPtr + x;
                            for (int y = 0; y < ySize; ++y)
                            {
                                // Any exception raised while reading or storing pixels is wrapped
                                // in a DriverException by the catch below.
                                imageArray.SetValue(*p, x, y);
                                p += xSize;
                            }
                        }

                        return imageArray;
                    }
                    catch (Exception e)
                    {
                        throw new ASCOM.DriverException("Get ImageArrayVariant exception", e);
                    }
                }
                else
                {
                    throw new ASCOM.InvalidOperationException("ImageArraVariant failed");
                }
            }
        }
        
        /// <summary>
        /// Gets the image as int[x, y].
        /// </summary>
        public unsafe object ImageArray
        {
            get
            {
                this.CheckConnected();
                if (!this.ImageReady)
                {
                    throw new ASCOM.InvalidOperationException("ImageArray failed");
                }

                int x, y, xSize, ySize, binx, biny;
                this.dll.GetImageData(this.handle, out x, out y, out xSize, out ySize, out binx, out biny);
                var imageArray = new int[xSize, ySize];
                var bufferPtr = (ushort*)this.dll.ImageBuffer(this.handle);
                for (int iy = 0; iy < ySize; ++iy)
                {
                    for (int ix = 0; ix < xSize; ++ix)
                    {
                        imageArray[ix, iy] = *bufferPtr++;
                    }
                }

                return imageArray;
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_ImageReady.
        /// </summary>
        public bool ImageReady
        {
            get
            {
                this.CheckConnected();
                // Queried from the camera each time, so it becomes false again once the DLL no
                // longer holds the image.
                return this.dll.ImageReady(this.handle);
            }
        }

        /// <summary>
        /// Gets a value indicating whether m_IsPulseGuiding.
        /// </summary>
        public bool IsPulseGuiding
        {
            get
            {
                this.CheckConnected();
                // A camera without a guide port throws MethodNotImplementedException naming
                // PulseGuide, the same as the PulseGuide method itself.
                if (!this.canPulseGuide)
                {
                    throw new ASCOM.MethodNotImplementedException("PulseGuide");
                }

                // The flag is only true while the DLL PulseGuide call is executing inside
                // PulseGuide, because that method clears it in its finally block.
                return this.isPulseGuiding;
            }
        }

        /// <summary>
        /// Gets the m_LastExposureDuration.
        /// </summary>
        public double LastExposureDuration
        {
            get 
            {
                this.CheckConnected();
                // The duration comes from the DLL, not from the exposureDuration field set by
                // StartExposure.
                return this.dll.LastExposureDuration(this.handle);
            }
        }

        /// <summary>
        /// Gets the m_LastExposureStartTime.
        /// </summary>
        public string LastExposureStartTime
        {
            get
            {
                // Only StartExposure sets this field, so before the first exposure the getter
                // throws. No connection check is made.
                if (!this.lastExposureStartTime.HasValue)
                {
                    throw new ASCOM.InvalidOperationException();
                }
                
                // Formatted from the UTC time captured just before the exposure started, with
                // milliseconds and no time-zone suffix.
                return this.lastExposureStartTime.HasValue ? this.lastExposureStartTime.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) : null;
            }
        }

        /// <summary>
        /// Gets the m_MaxADU.
        /// </summary>
        public int MaxADU
        {
            get
            {
                this.CheckConnected();
                return 65535; // This is determined by the ARTEMIS DLL 16-bit limit.
            }
        }

        /// <summary>
        /// Gets the m_MaxBinX.
        /// </summary>
        public short MaxBinX
        {
            get
            {
                this.CheckConnected();
                return (short)this.maxBinX;
            }
        }

        /// <summary>
        /// Gets the m_MaxBinY.
        /// </summary>
        public short MaxBinY
        {
            get
            {
                this.CheckConnected();
                return (short)this.maxBinY;
            }
        }

        /// <summary>
        /// Gets or sets num_x.
        /// </summary>
        public int NumX
        {
            get
            {
                this.CheckConnected();
                return this.numX;
            }

            set
            {
                this.CheckConnected();
                // Stored without validation. The value is in binned pixels and is only checked in
                // StartExposure, after multiplying by BinX.
                this.numX = value;
            }
        }

        /// <summary>
        /// Gets or sets num_y.
        /// </summary>
        public int NumY
        {
            get
            {
                this.CheckConnected();
                return this.numY;
            }

            set
            {
                this.CheckConnected();
                this.numY = value;
            }
        }

        /// <summary>
        /// Gets PercentCompleted.
        /// </summary>
        public short PercentCompleted
        {
            get
            {
                this.CheckConnected();
                // CameraState makes its own DLL query, so each call costs at least one round trip
                // to the camera.
                var state = this.CameraState;
                switch (state)
                {
                    case ASCOM.DeviceInterface.CameraStates.cameraDownload:
                        return (short)this.dll.DownloadPercent(this.handle);
                    case ASCOM.DeviceInterface.CameraStates.cameraExposing:
                        {
                            // exposureDuration is -1 before any exposure, and a zero-length dark
                            // also gives 0. Both report 0 % instead of dividing by zero or a
                            // negative value.
                            if (this.exposureDuration <= 0)
                            {
                                return 0;
                            }

                            // Computes (1 - remaining / exposureDuration) * 100, truncated to
                            // short. For example, a remaining value of 2.5 against a duration of
                            // 10 gives 75.
                            var msRemaining = this.dll.ExposureTimeRemaining(this.handle);
                            return (short)((1.0 - (msRemaining / this.exposureDuration)) * 100.0);
                        }

                    case ASCOM.DeviceInterface.CameraStates.cameraWaiting:
                    case ASCOM.DeviceInterface.CameraStates.cameraReading:
                        return 0;
                    case ASCOM.DeviceInterface.CameraStates.cameraIdle:
                        {
                            // Idle reports 100 if an image is waiting for download, and otherwise
                            // 0.
                            return (short)(this.ImageReady ? 100 : 0);
                        }

                    default:
                        // Only cameraError reaches this point, so the exception text names that
                        // state.
                        throw new ASCOM.InvalidOperationException(string.Format("PercentCompleted not valid in the {0} camera state", this.CameraState));
                }
            }
        }

        /// <summary>
        /// Gets the m_PixelSizeX.
        /// </summary>
        public double PixelSizeX
        {
            get
            {
                this.CheckConnected();
                return this.pixelSizeX;
            }
        }

        /// <summary>
        /// Gets the m_PixelSizeY.
        /// </summary>
        public double PixelSizeY
        {
            get
            {
                this.CheckConnected();
                return this.pixelSizeY;
            }
        }

        /// <summary>
        /// Pulse guide.
        /// </summary>
        /// <param name="direction">
        /// Direction.
        /// </param>
        /// <param name="duration">
        /// Duration in ms.
        /// </param>
        public void PulseGuide(
            ASCOM.DeviceInterface.GuideDirections direction,
            int duration)
        {
            this.CheckConnected();

            // The capability test comes after the connection check, so a disconnected camera
            // reports NotConnectedException first.
            if (!this.canPulseGuide)
            {
                throw new ASCOM.MethodNotImplementedException("PulseGuide");
            }

            // Stop guiding if duration is zero.
            if (duration == 0)
            {
                // A zero duration stops guiding rather than pulsing. The finally block clears the
                // flag even when StopGuiding throws, and that exception propagates unwrapped.
                try
                {
                    this.dll.StopGuiding(this.handle);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    this.isPulseGuiding = false;
                }

                return;
            }

            // Get the value.
            int dir = 0;
            // A direction not listed in the switch leaves dir at 0 when it is passed to the DLL.
            switch (direction)
            {
                case ASCOM.DeviceInterface.GuideDirections.guideEast:
                    dir = global::ArtemisDLL.Constants.ARTEMIS_GUIDE_EAST;
                    break;
                case ASCOM.DeviceInterface.GuideDirections.guideNorth:
                    dir = global::ArtemisDLL.Constants.ARTEMIS_GUIDE_NORTH;
                    break;
                case ASCOM.DeviceInterface.GuideDirections.guideSouth:
                    dir = global::ArtemisDLL.Constants.ARTEMIS_GUIDE_SOUTH;
                    break;
                case ASCOM.DeviceInterface.GuideDirections.guideWest:
                    dir = global::ArtemisDLL.Constants.ARTEMIS_GUIDE_WEST;
                    break;
            }

            try
            {
                // The flag is raised just before the DLL call and lowered in the finally block.
                // Errors from the call are wrapped in DriverException, unlike the stop path.
                this.isPulseGuiding = true;
                this.dll.PulseGuide(this.handle, dir, duration);
            }
            catch (Exception e)
            {
                throw new ASCOM.DriverException("PulseGuide Error", e);
            }
            finally
            {
                this.isPulseGuiding = false;
            }
        }

        /// <summary>
        /// Gets or sets m_ReadoutMode.
        /// </summary>
        public short ReadoutMode
        {
            get
            {
                this.CheckConnected();
                // Always mode 0, the only entry in ReadoutModes.
                return 0;
            }

            set
            {
                this.CheckConnected();

                // No readout modes at present.
                if (value != 0)
                {
                    throw new ASCOM.InvalidValueException();
                }
            }
        }

        /// <summary>
        /// Gets readout modes.
        /// </summary>
        public ArrayList ReadoutModes
        {
            get
            {
                this.CheckConnected();
                return this.readoutModes;
            }
        }

        /// <summary>
        /// Gets the sensor name.
        /// </summary>
        public string SensorName
        {
            get
            {
                this.CheckConnected();
                return this.sensorName;
            }
        }

        /// <summary>
        /// Gets the sensor type.
        /// </summary>
        public ASCOM.DeviceInterface.SensorType SensorType
        {
            get
            {
                this.CheckConnected();
                return this.sensorType;
            }
        }

        /// <summary>
        /// Gets or sets the CCD temperature.
        /// </summary>
        public double SetCCDTemperature
        {
            get
            {
                this.CheckConnected();
                // Uses the capability cached at construction from bit 16.
                if (!this.CanSetCCDTemperature)
                {
                    throw new ASCOM.PropertyNotImplementedException("SetCCDTemperature", false);
                }

                return this.targetCCDTemp;
            }

            set
            {
                this.CheckConnected();
                // For every camera family except MX, the target must be between -40 and 20
                // inclusive. This test runs before the capability test, so -45 on such a camera
                // throws InvalidValueException even if it cannot set a temperature at all.
                if (dll.CameraFamily(handle) != global::ArtemisDLL.NET.ArtemisCameraFamily.MX)
                {
                    if ((value < -40.0) || (value > 20.0))
                    {
                        throw new ASCOM.InvalidValueException();
                    }
                }

                if (!this.CanSetCCDTemperature)
                {
                    throw new ASCOM.PropertyNotImplementedException("SetCCDTemperature", true);
                }

                // The target is stored before SetCooler runs, because SetCooler reads
                // targetCCDTemp when it sends the setpoint.
                this.targetCCDTemp = value;

                // The target is only applied immediately if cooling was requested here or the
                // camera reports it on. A target below 20 switches cooling on, while exactly 20
                // calls SetCooler(false), which may start a warm-up.
                if (this.isCooling || this.CoolerOn)
                {
                    this.SetCooler(value < 20.0);
                }
            }
        }

        /// <summary>
        /// Starts an exposure.
        /// </summary>
        /// <param name="duration">
        /// Exposure duration.
        /// </param>
        /// <param name="light">
        /// Light expsosure (true); dark (false).
        /// </param>
        public void StartExposure(double duration, bool light)
        {
            this.CheckConnected();

            // A non-idle camera, including one that is exposing, reading or downloading, makes
            // this throw a plain ApplicationException rather than an ASCOM exception.
            if (this.CameraState != ASCOM.DeviceInterface.CameraStates.cameraIdle)
            {
                throw new ApplicationException("StartExposure - Camera not idle");
            }

            // Dark frames skip the duration range check, so their duration is passed to the DLL
            // without being compared with the exposure limits.
            if (light)
            {
                this.CheckRange("Exposure Duration", duration, this.exposureMin, this.exposureMax);
            }

            // Binning is read from the camera, so values set through BinX and BinY are the ones
            // validated and re-applied below.
            int binX = this.BinX; 
            int binY = this.BinY;

            this.CheckRange("BinX", binX, 1, this.maxBinX);
            this.CheckRange("BinY", binY, 1, this.maxBinY);

            // StartX and NumX are kept in binned pixels and converted to unbinned sensor pixels
            // here. For example, with binning 2, StartX 100 and NumX 500 give start_x 200 and nx
            // 1000.
            var start_x = this.startX * binX;
            var start_y = this.startY * binY;

            // The start may equal the sensor size. That case then fails the NumX check, whose
            // lower bound start + 1 exceeds the maximum.
            this.CheckRange("StartX", start_x, 0, this.cameraXSize);
            this.CheckRange("StartY", start_y, 0, this.cameraYSize);

            var nx = this.numX * binX;
            var ny = this.numY * binY;

            // The frame end, start + width, must lie between start + 1 and the sensor size, so the
            // width must be at least 1 and the frame must fit. With a 3000-pixel-wide sensor,
            // start 200 and width 1000 end at 1200, which passes; NumX 0 fails.
            this.CheckRange("NumX", nx + start_x, start_x + 1, this.cameraXSize);
            this.CheckRange("NumY", ny + start_y, start_y + 1, this.cameraYSize);

            try
            {
                // Binning is applied before the subframe, and the subframe is given in unbinned
                // sensor coordinates.
                this.dll.Bin(this.handle, binX, binY);
                this.dll.Subframe(this.handle, start_x, start_y, nx, ny);
                
                try
                {
                    // The amplifier is switched for exposures longer than 2.5 s. An
                    // ApplicationException from this call is swallowed, and the exposure goes
                    // ahead.
                    this.dll.SetAmplifierSwitched(this.handle, duration > 2.5);
                }
                catch (ApplicationException)
                {
                    // Not all cameras are able to switch the amplifier off.
                }

                if (this.hasShutter)
                {
                    // Dark mode is only set on cameras with a shutter. On others, a dark request
                    // exposes exactly like a light frame.
                    this.dll.SetDarkMode(this.handle, !light);
                }

                // The duration and the UTC start time are recorded before the DLL call, so they
                // are updated even if StartExposure then throws. PercentCompleted uses the
                // duration, and LastExposureStartTime uses the time.
                this.exposureDuration = duration;
                this.lastExposureStartTime = DateTime.UtcNow;
                this.dll.StartExposure(this.handle, (float)duration);
            }
            catch (Exception)
            {
                throw;
            }

            return;
        }

        /// <summary>
        /// Gets or sets start_x.
        /// </summary>
        public int StartX
        {
            get
            {
                this.CheckConnected();
                return this.startX;
            }

            set
            {
                this.CheckConnected();
                this.startX = value;
            }
        }

        /// <summary>
        /// Gets or sets start_y.
        /// </summary>
        public int StartY
        {
            get
            {
                this.CheckConnected();
                return this.startY;
            }

            set
            {
                this.CheckConnected();
                this.startY = value;
            }
        }

        /// <summary>
        /// Stop the exposure.
        /// </summary>
        public void StopExposure()
        {
            this.CheckConnected();
            // No state check is made; the request is forwarded to the DLL whatever the camera is
            // doing.
            this.dll.StopExposure(this.handle);
            return;
        }

        /// <summary>
        /// Gets or sets m_Offset.
        /// </summary>
        public int Offset
        {
            get
            {
                if (this.hasOffset)
                {
                    this.CheckConnected();
                    ushort off;
                    ushort offMin;
                    ushort offMax;
                    // Unlike Gain, the offset is re-read from the camera on each get and the cache
                    // is refreshed. A non-OK result becomes DriverException.
                    if (dll.CameraSpecificOptionGet(this.handle, Ixsalin.Image.CameraSpecificOptions.ID_GOCustomOffset, out offMin, out offMax, out off) == ArtemisError.OK)
                    {
                        this.offset = off;
                        return this.offset;
                    }
                    else
                    {
                        throw new ASCOM.DriverException();
                    }
                }

                throw new ASCOM.PropertyNotImplementedException("Offset", false);
            }

            set
            {
                if (this.hasOffset)
                {
                    this.CheckConnected();
                    // The int is cast to ushort, so a value outside 0..65535 wraps. It is not
                    // compared with OffsetMin or OffsetMax, and the cache is only changed after an
                    // OK result.
                    if (this.dll.CameraSpecificOptionSet(handle, Ixsalin.Image.CameraSpecificOptions.ID_GOCustomOffset, (ushort)value) == ArtemisError.OK)
                    {
                        this.offset = value;
                        return;
                    }
                    else
                    {
                        throw new ASCOM.DriverException();
                    }
                }

                throw new ASCOM.PropertyNotImplementedException("Offset", true);
            }
        }

        /// <summary>
        /// Gets m_OffsetMin.
        /// </summary>
        public int OffsetMin
        {
            get
            {
                this.CheckConnected();
                if (!this.offsetMin.HasValue)
                {
                    throw new ASCOM.PropertyNotImplementedException("OffsetMin", false);
                }

                return this.offsetMin.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets m_OffsetMax.
        /// </summary>
        public int OffsetMax
        {
            get
            {
                this.CheckConnected();
                if (!this.offsetMax.HasValue)
                {
                    throw new ASCOM.PropertyNotImplementedException("OffsetMax", false);
                }

                return this.offsetMax.GetValueOrDefault();
            }
        }
        
        /// <summary>
        /// Gets m_Offsets.
        /// </summary>
        public ArrayList Offsets
        {
            get
            {
                // No connection check is made; the getter always throws not-implemented.
                throw new ASCOM.PropertyNotImplementedException("Offsets", false);
            }
        }

        /// <summary>
        /// Gets or sets m_SubExposureDuration.
        /// </summary>
        public double SubExposureDuration
        {
            get
            {
                // Both accessors always throw, without checking the connection.
                throw new ASCOM.PropertyNotImplementedException("SubExposureDuration", false);
            }

            set
            {
                throw new ASCOM.PropertyNotImplementedException("SubExposureDuration", true);
            }
        }
    }
}
