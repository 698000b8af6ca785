/*
 * Implements an ASCOM ICameraV2 COM driver on top of the Artemis camera library. Each property or
 * method turns an ASCOM request into ArtemisDLL.Direct or ArtemisDLLWrapper calls on the native
 * handle hCamera. Setting Connected to true reads driver settings from the ASCOM profile and opens
 * or shares a handle through SharedResources.ConnectedCameras. It then caches sensor properties,
 * binning limits, cooling flags and colour data for the other members. An exposure runs as
 * StartExposure, then polling CameraState, PercentCompleted or ImageReady, then reading ImageArray
 * or ImageArrayVariant. Native image, temperature and cooling calls are serialised on the static
 * imageLock, and shares of one serial are reference counted.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ASCOM;
using ASCOM.DeviceInterface;
using ASCOM.Utilities;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace ASCOM.Ixsalin
{
    using ArtemisDLL = global::Ixsalin.Core.ArtemisDLL;

    /// <summary>
    /// COM class exposed to ASCOM clients under the ProgId and Guid shown; ClassInterfaceType.None
    /// leaves the implemented interfaces, ICameraV2 among them, as its COM surface.
    /// </summary>
    [ServedClassName("Ixsalin Camera 2")]
    [ProgId("ASCOM.Ixsalin2.Camera")]
    [Guid("55F55852-04F7-43E2-9A54-38B99DB612F7")]
    [ClassInterface( ClassInterfaceType.None )]
    public class Camera : ReferenceCountedObjectBase, ICameraV2
    {
        /// <summary>
        /// Device index passed to Connect. -1 asks the library for the first camera found;
        /// otherwise it is the index from 0 to 15 whose serial matched usbSerial. Reconnect reuses
        /// it.
        /// </summary>
        private int cameraId = -1;
        /// <summary>
        /// Serial read from the profile. It keys SharedResources.ConnectedCameras and names the
        /// per-camera profile subkey; null or empty means connect to the first camera found.
        /// </summary>
        private string usbSerial;

        /// <summary>
        /// Native handle; IntPtr.Zero means this instance holds no connection, which
        /// CheckConnected, IsConnected and Dispose test first. Instances connected to the same
        /// serial receive the same handle value.
        /// </summary>
        internal IntPtr hCamera = IntPtr.Zero;

        /// <summary>
        /// Current binning. It is checked against the maximum on set and again in StartExposure,
        /// and every connect resets it to 1.
        /// </summary>
        private int binX = 1;
        private int binY = 1;
        /// <summary>
        /// Defaults apply only until connect, when GetMaxBin overwrites them with the camera's
        /// limits capped at 8.
        /// </summary>
        private int maxBinX = 2;
        private int maxBinY = 2;

        /// <summary>
        /// Filled on connect. Sensor index 0 is read as CCD temperature, which needs at least one
        /// sensor, and index 1 as heat-sink temperature, which needs at least two.
        /// </summary>
        internal int numTemperatureSensors = 0;

        /// <summary>
        /// Static, so one lock serialises native image, temperature, cooling and exposure calls
        /// across every Camera instance in the process, including instances that share a handle.
        /// </summary>
        static readonly object imageLock = new object();

        /// <summary>
        /// Text returned by LastError. CheckRange sets it; CheckConnected, AbortExposure and
        /// PulseGuide clear it. Empty means no error, and LastError then throws.
        /// </summary>
        private string lastErrorMessage = "";

        /// <summary>
        /// Per-camera profile flag, sent through ArtemisDLLWrapper.HighPriority before each
        /// exposure.
        /// </summary>
        bool highPriority;

        private ArtemisPropertiesWrapper artProps;

        /// <summary>
        /// Set from the camera properties on connect. It chooses the minimum exposure and whether
        /// StartExposure sets dark mode.
        /// </summary>
        bool hasShutter = false;
        bool canPulseGuide = false;

        /// <summary>
        /// Subframe origin and size in binned pixels. StartExposure multiplies them by the bin
        /// factors to get sensor coordinates, and each connect resets them to the full sensor.
        /// </summary>
        int startX;
        int startY;
        int numX;
        int numY;

        /// <summary>
        /// Set-point in Celsius. It is loaded from the profile on connect, written back by
        /// SetCCDTemperature, and truncated to a whole degree by SetCooler.
        /// </summary>
        double targetCcdTemperature = 0;
        /// <summary>
        /// Profile option: when true, changing SetCCDTemperature switches cooling even while the
        /// cooler is off.
        /// </summary>
        bool setTemperatureEnablesCooling = false;

        int lastWidth = 0;
        int lastHeight = 0;

        /// <summary>
        /// Duration of the last StartExposure. The initial -1 means no exposure has started;
        /// LastExposureDuration and LastExposureStartTime throw in that case, and PercentCompleted
        /// divides by this value.
        /// </summary>
        double exposureDuration = -1.0;

        /// <summary>
        /// Profile option; when false, light-frame durations skip the minExposure to maxExposure
        /// check in StartExposure.
        /// </summary>
        bool checkExposureRange = true;

        /// <summary>
        /// Placeholders until connect sets a minimum of 0.2 s with a shutter or 0.001 s without,
        /// and a maximum of 3600 s.
        /// </summary>
        double minExposure = 0.0;
        double maxExposure = 1000.0;

        /// <summary>
        /// True for odd values, negative ones included: -3 % 2 is -1, which is still non-zero.
        /// </summary>
        static bool IsOdd(int value)
        {
            return value % 2 != 0;
        }

        /// <summary>
        /// Library API version read on connect; DriverInfo shows it divided by 100, so 250 appears
        /// as 2.5.
        /// </summary>
        int apiVersion;

        /// <summary>
        /// Holds a single entry, so ReadoutMode accepts only index 0.
        /// </summary>
        private ArrayList readoutModes = new ArrayList()
        {
            "Default"
        };

        // Centigrade.
        private ThrottledValue<double> ccdTemperature = new ThrottledValue<double>(1000);

        /// <summary>
        /// Profile key for all settings. The constructor replaces this default with the ProgId that
        /// Marshal.GenerateProgIdForType takes from the ProgId attribute, ASCOM.Ixsalin2.Camera.
        /// Being static, the value is shared by every instance.
        /// </summary>
        internal static string DriverId = "ASCOM.Ixsalin.Camera";

        /// <summary>
        /// Cached cooler readings. The getters query the camera only when UpdateRequired says so
        /// and otherwise return the stored Value.
        /// </summary>
        private ThrottledValue<bool> coolerOn = new ThrottledValue<bool>(2000, false);
        private ThrottledValue<double> coolerPower = new ThrottledValue<double>(2000);

        /// <summary>
        /// Static logger. Each constructor replaces it, so all instances write to the logger
        /// created last.
        /// </summary>
        public static TraceLogger Log;
        private ThrottledValue<double> heatSinkTemperature = new ThrottledValue<double>(2000, 0.0);

        /// <summary>
        /// Geometry returned by GetImageData; each image read overwrites these fields.
        /// StartExposure declares local sx and sy that hide the first two.
        /// </summary>
        int sx;
        int sy;
        int width;
        int height;
        int bx;
        int by;

        /// <summary>
        /// Cached CoolingInfo result; isValid false makes the next GetCoolingInfo call query the
        /// camera. Connect replaces it with a fresh instance, and SetCooler and CoolerPower
        /// invalidate it.
        /// </summary>
        CoolerData coolerdata;

        /// <summary>
        /// Initializes a new instance of the <see cref="ASCOM.Ixsalin.Camera"/> class.
        /// </summary>
        public Camera()
        {
            // The static default is replaced before it serves as the profile key below.
            DriverId = Marshal.GenerateProgIdForType(GetType());

            Log = new TraceLogger("", "Ixsalin");
            using (Profile profile = new Profile("Camera", true)) {
                // Tracing follows the TraceState profile value and defaults to off; Connected
                // reads it again on each connect.
                Log.Enabled = Boolean.Parse(profile.GetValue(DriverId, "TraceState", string.Empty, Boolean.FalseString));
            }

            Log.LogMessage("Ixsalin Camera",
                "Driver version {0}, Driver Id {1}",
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, DriverId);

            Log.LogMessage("Ixsalin Camera", "Constructor completed");

        }

        /// <summary>
        /// Runs Dispose so an instance that is collected still gives up its share of the shared
        /// connection.
        /// </summary>
        ~Camera()
        {
            Dispose();
        }

        #region ICameraV2 Members

        public void AbortExposure()
        {
            CheckConnected("AbortExposure", true);
            Log.LogMessage("AbortExposure", "");

            // Library errors are logged and rethrown unchanged.
            lastErrorMessage = "";
            try
            {
                ArtemisDLL.Direct.AbortExposure(hCamera);
            }
            catch (Exception e)
            {
                Log.LogIssue("AbortExposure", "Exception {0}", e);
                throw;
            }
        }

        public short BinX
        {
            get
            {
                CheckConnected("BinX", false);
                Log.LogMessage("BinX", "get {0}", binX);
                return (short)binX;
            }
            set
            {
                // An unchanged value returns before the connection check, so writing the current
                // value succeeds even while disconnected.
                if (value == binX)
                    return;
                CheckConnected("BinX", false);
                // The upper limit is the camera's maximum bin as reported on connect, capped at 8.
                CheckRange("BinX", value, 1, MaxBinX);

                Log.LogMessage("BinX", "set {0}", value);
                binX = value;
            }
        }

        public short BinY
        {
            get
            {
                CheckConnected("BinY", false);
                Log.LogMessage("BinY", "get {0}", binY);
                return (short)binY;
            }
            set
            {
                if (value == binY)
                    return;
                CheckConnected("BinY", false);
                CheckRange("BinY", value, 1, MaxBinY);
                Log.LogMessage("BinY", "set {0}", value);
                binY = value;
            }
        }

        public double CCDTemperature
        {
            get
            {
                // With no sensors this returns 0.0 before any connection check, so it answers even
                // when disconnected.
                if (numTemperatureSensors < 1)
                {
                    Log.LogMessage("CCDTemperature", "get not implemented");
                    return 0.0;
                }
                CheckConnected("CCDTemperature", true);
                // Sensor 0 is queried only when the throttle marks the cached reading stale;
                // repeated polls in between return the cached value.
                if (ccdTemperature.UpdateRequired)
                {
                    double temperature = 0;
                    try {
                        // Held so temperature reads do not interleave with image transfers or
                        // cooling calls on the same handle.
                        lock (imageLock) {
                            ArtemisDLL.Direct.GetTemperatureSensorInfo(hCamera, 0, out temperature);
                        }
                    } catch (Exception e) {
                        Log.LogIssue("get CCDTemperature", "Exception {0}", e);
                        throw;
                    }
                    ccdTemperature.Value = temperature;
                    Log.LogMessage("CCDTemperature ", "get {0}, LastCount {1}", temperature, ccdTemperature.LastCount);
                }
                return ccdTemperature.Value;
            }
        }

        public CameraStates CameraState
        {
            get
            {
                CheckConnected("CameraState", true);
                // The library is asked on every call. Flushing is reported as cameraWaiting, and
                // Error or any state not listed as cameraError.
                ArtemisCameraState artState = ArtemisDLL.Direct.CameraState(hCamera);
                CameraStates ret;
                switch (artState)
                {
                    case ArtemisCameraState.Exposing:
                        ret = CameraStates.cameraExposing;
                        break;

                    case ArtemisCameraState.Idle:
                        ret = CameraStates.cameraIdle;
                        break;

                    case ArtemisCameraState.Reading:
                        ret = CameraStates.cameraReading;
                        break;

                    case ArtemisCameraState.Waiting:
                        ret = CameraStates.cameraWaiting;
                        break;

                    case ArtemisCameraState.Downloading:
                        ret = CameraStates.cameraDownload;
                        break;

                    case ArtemisCameraState.Flushing:
                        ret = CameraStates.cameraWaiting;
                        break;

                    case ArtemisCameraState.Error:
                    default:
                        ret = CameraStates.cameraError;
                        break;
                }
                return ret;
            }
        }

        public int CameraXSize
        {
            get
            {
                CheckConnected("CameraXSize", false);
                Log.LogMessage("CameraXSize", "get {0}", artProps.NPixelsX.ToString(System.Globalization.CultureInfo.CurrentCulture));
                return artProps.NPixelsX;
            }
        }

        public int CameraYSize
        {
            get
            {
                CheckConnected("CameraYSize", false);
                Log.LogMessage("CameraYSize", "get {0}", artProps.NPixelsY);
                return artProps.NPixelsY;
            }
        }

        public bool CanAbortExposure
        {
            get
            {
                Log.LogMessage("CanAbortExposure", "always true");
                return true;
            }
        }

        public bool CanAsymmetricBin
        {
            get
            {
                Log.LogMessage("CanAsymmetricBin", "always true");
                return true;
            }
        }

        /// <summary>
        /// Null until first computed. GetCoolingInfo also refreshes both caches whenever it reads
        /// the camera successfully.
        /// </summary>
        bool?  canGetCoolerPower = null;

        bool?  canSetCCDTemperature = null;

        public bool CanGetCoolerPower
        {
            get
            {
                CheckConnected("CanGetCoolerPower", false);

                if (canGetCoolerPower == null)
                {
                    try
                    {
                        GetCoolingInfo("CanGetCoolerPower", false);
                        // Cooler power is reported when either selectable power or set-point
                        // cooling is supported. If GetCoolingInfo failed quietly, flags are zero
                        // and this yields false.
                        canGetCoolerPower = (CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.SelectablePower)
                                             | CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.SetPointCooling));

                        Log.LogMessage("CanGetCoolerPower", "first get {0}", canGetCoolerPower.ToString());
                    }
                    catch
                    {
                        // Any failure is cached as false, so the answer stays false until a later
                        // successful GetCoolingInfo refreshes it.
                        canGetCoolerPower = false;
                    }
                }
                return canGetCoolerPower.Value;
            }
        }

        /// <summary>
        /// Reads flags, current, minimum and maximum level and set-point into coolerdata. The read
        /// is skipped when cached data is valid, unless force is true. The message parameter only
        /// labels the log line. An ApplicationException is logged and leaves flags zero with the
        /// cache invalid, so every later CheckBits test is false. Other exceptions propagate to the
        /// caller.
        /// </summary>
        private void GetCoolingInfo(string message, bool force = false)
        {
            if (coolerdata.isValid && !force)
                return;
            try
            {
                // The monitor lock is re-entrant for the same thread, so SetCooler can call this
                // while already holding imageLock.
                lock (imageLock)
                {
                    int flags;
                    ArtemisDLL.Direct.CoolingInfo(hCamera, out flags, out coolerdata.level, out coolerdata.minlvl, out coolerdata.maxlvl, out coolerdata.setpoint);
                    // The native call returns flags as an int; they are stored as
                    // ArtemisCoolerFlags for the CheckBits tests.
                    coolerdata.flags = (ArtemisCoolerFlags)flags;
                    coolerdata.isValid = true;

                    Log.LogMessage("GetCoolingInfo", "{0} - flags {1}, level {2}, minlvl {3}, maxlvl {4}, setpoint {5}",
                        message, coolerdata.flags, coolerdata.level, coolerdata.minlvl, coolerdata.maxlvl, coolerdata.setpoint);
                    // Refreshing the capability caches here keeps them in step with the latest
                    // flags.
                    canGetCoolerPower = CheckBits((int)coolerdata.flags, (int)ArtemisCoolerFlags.SelectablePower) | CheckBits((int)coolerdata.flags, (int)ArtemisCoolerFlags.SetPointCooling);
                    canSetCCDTemperature = CheckBits((int)coolerdata.flags, (int)ArtemisCoolerFlags.SetPointCooling);
                }
            }
            catch (ApplicationException e)
            {
                Log.LogIssue("GetCoolingInfo", "{0} - level {1}, minlvl {2}, maxlvl {3}, setpoint {4}, error {5}",
                    message, coolerdata.level, coolerdata.minlvl, coolerdata.maxlvl, coolerdata.setpoint, e.Message);
                coolerdata.flags = 0;
                coolerdata.isValid = false;
            }
        }

        public bool CanPulseGuide
        {
            get
            {
                Log.LogStart("CanPulseGuide", "get ");
                CheckConnected("CanPulseGuide", false);
                bool ret = canPulseGuide;
                Log.LogFinish(ret.ToString());
                return ret;
            }
        }

        public bool CanSetCCDTemperature
        {
            get
            {
                CheckConnected("CanSetCCDTemperature", false);
                // Only set-point cooling qualifies, so a cooler with selectable power alone
                // reports false.
                if (canSetCCDTemperature == null)
                {
                    try
                    {
                        GetCoolingInfo("CanSetCCDTemperature", false);
                        canSetCCDTemperature = CheckBits((int)coolerdata.flags, (int)ArtemisCoolerFlags.SetPointCooling);

                        Log.LogMessage("CanSetCCDTemperature", "first get {0}", canSetCCDTemperature.ToString());
                    }
                    catch (Exception e)
                    {
                        Log.LogIssue("CanSetCCDTemperature", "error : {0}", e);
                        canSetCCDTemperature = false;
                    }
                }
                // GetValueOrDefault covers the null case; after the block above the value has been
                // set.
                return canSetCCDTemperature.GetValueOrDefault(false);
            }
        }

        public bool CanStopExposure
        {
            get
            {
                Log.LogMessage("CanStopExposure", "always true");
                return true;
            }
        }

        
        /// <summary>
        /// The setter performs the full connect or disconnect. The getter asks the library through
        /// IsConnected, so it can read false while a handle is still held.
        /// </summary>
        public bool Connected
        {
            get
            {
                return IsConnected;
            }
            set
            {
                System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
                Log.LogStart("Connected", "set {0}, ", value.ToString());
                // Requesting the current state does nothing. Because IsConnected asks the library,
                // a held handle that the library reports as disconnected lets a new connect
                // proceed.
                if (value == IsConnected)
                {
                    Log.LogFinish("Already set");
                    return;
                }
                if (value)
                {
                    // hsc makes no difference now
                    bool readCoolerInfo = true;
                    // Settings are reloaded on each connect, so changes made in the setup dialog
                    // take effect. The target temperature is parsed with the invariant culture, so
                    // the profile must store a dot decimal.
                    using (Profile profile = new Profile("Camera", true))
                    {
                        Log.Enabled = Boolean.Parse(profile.GetValue(DriverId, "TraceState", string.Empty, Boolean.FalseString));
                        targetCcdTemperature = Double.Parse(
                            profile.GetValue(DriverId, "TargetCcdTemperature", string.Empty, "0.0"),
                            System.Globalization.CultureInfo.InvariantCulture);
                        setTemperatureEnablesCooling = Boolean.Parse(profile.GetValue(DriverId, "SetTemperatureEnablesCooling", string.Empty, Boolean.TrueString));
                        checkExposureRange = Boolean.Parse(profile.GetValue(DriverId, "CheckExposureRange", string.Empty, Boolean.TrueString));

                        // When false, cooling flags are not read during connect; the Can...
                        // getters and CoolerOn read them later on demand.
                        readCoolerInfo = Boolean.Parse(profile.GetValue(DriverId, "ReadCoolerInfo", string.Empty, Boolean.TrueString));

                        // The first read comes from the driver's own key; the second looks in a
                        // subkey named after that serial.
                        usbSerial = profile.GetValue(DriverId, "UsbSerial");

                        var subKeySerial = profile.GetValue(DriverId, "UsbSerial", usbSerial);
                        // Per-camera settings load only when the serial subkey stores the same
                        // serial; otherwise the static IxsalinCamera values keep whatever they
                        // held before.
                        if( subKeySerial == usbSerial )
                        {
                            highPriority = Boolean.Parse(profile.GetValue(DriverId, "HighPriority", usbSerial, Boolean.FalseString));

                            bool isColour = Boolean.Parse(profile.GetValue(DriverId, "IsColour", usbSerial, Boolean.FalseString));
                            IxsalinCamera.IsColour = isColour;

                            IxsalinCamera.BayerOffsetX = Int16.Parse(profile.GetValue(DriverId, "BayerOffsetX", usbSerial, "0"));
                            IxsalinCamera.BayerOffsetY = Int16.Parse(profile.GetValue(DriverId, "BayerOffsetY", usbSerial, "0"));
                        }
                    }

                    // Read before any device is opened; the value feeds only the log and
                    // DriverInfo.
                    apiVersion = ArtemisDLL.Direct.APIVersion.Value;
                    Log.LogContinue("API Version {0}, ", apiVersion);

                    SharedResources.ConnectedCamera cam;
                    // Another instance already holds this serial. The driver reuses its handle and
                    // adds one to its share count instead of opening the device again.
                    if (SharedResources.ConnectedCameras.TryGetValue(usbSerial, out cam))
                    {
                        // already connected
                        hCamera = cam.Handle;
                        System.Threading.Interlocked.Increment(ref cam.Connections);
                    }
                    else
                    {
                        // connect if not connected

                        if (String.IsNullOrEmpty(usbSerial)) // use first camera found
                        {
                            // Index -1 lets the library pick the first camera; a zero handle means
                            // none was found.
                            Log.LogContinue("find first, ");
                            cameraId = -1;

                            hCamera = ArtemisDLL.Direct.Connect(cameraId);
                            if (hCamera == IntPtr.Zero)
                            {
                                Log.LogFinish("no camera detected");
                                throw new NotConnectedException("No camera detected");
                            }
                        }
                        else // connect to specific camera
                        {
                            Log.LogContinue("find {0}, ", usbSerial);

                            int numCameras = 0;
                            try
                            {
                                // Scans indices 0 to 15, counting camera devices and stopping at
                                // the first whose serial equals usbSerial. cameraId is assigned
                                // only on a match, and any library exception during the scan
                                // becomes NotConnectedException.
                                for (int i = 0; i <= 15; ++i) // searching for specific serial number
                                {
                                    if (!ArtemisDLL.Direct.DeviceIsCamera(i))
                                    {
                                        continue;
                                    }
                                    string id;
                                    ArtemisDLL.Direct.DeviceSerial(i, out id);
                                    numCameras++;
                                    if (usbSerial.Equals(id.ToString())) // if the camera is found
                                    {
                                        cameraId = i;
                                        break;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                cameraId = -1;
                                Log.LogFinish(string.Format("error {0}", e));
                                throw new NotConnectedException(string.Format("Error searching for {0} camera", usbSerial), e);
                            }

                            // This stops a scan that found no camera devices at all; a zero handle
                            // from Connect is handled further down.
                            if (numCameras < 1)
                            {
                                Log.LogFinish("no cameras found");
                                throw new NotConnectedException("no cameras have been found");
                            }

                            Log.LogContinue(string.Format("connecting to ID {0}, HSC {1}, ",
                                                  cameraId, true));
                            try
                            {
                                hCamera = ArtemisDLL.Direct.Connect(cameraId);
                            }
                            catch (Exception e)
                            {
                                hCamera = IntPtr.Zero;
                                Log.LogFinish("artCamera.Connect failed {0}", e);
                                throw new NotConnectedException("No camera found at ID " +
                                                                cameraId.ToString(System.Globalization.CultureInfo.CurrentCulture), e);
                            }
                        }
                        // Both branches meet here; a zero handle raises NotConnectedException
                        // naming the index tried.
                        if (hCamera == IntPtr.Zero)
                        {
                            Log.LogFinish("No camera at ID {0}", cameraId);
                            throw new NotConnectedException("No camera at ID " +
                                                            cameraId.ToString(System.Globalization.CultureInfo.CurrentCulture));
                        }
                        Log.LogFinish("connected to camera {0}", cameraId);
                        // A null serial is never added to the shared table.
                        if (usbSerial != null)
                        {
                            SharedResources.ConnectedCameras.TryAdd(usbSerial, new SharedResources.ConnectedCamera(hCamera, cameraId));
                        }
                    }
                    // where names the step in progress, so the DriverException message below tells
                    // which setup call failed.
                    string where = "";
                    try
                    {
                        where = "artCamera.Properties";
                        // Sensor size, pixel size, flags, manufacturer and description come from
                        // this property block, cached in artProps for the getters.
                        ArtemisDLL.Direct.Properties(hCamera, out artProps);
                        Log.LogStart("Properties", "properties {0}, ", ArtemisPropertyStringHelper.Create(artProps));

                        where = "artCamera.PrechargeMode";
                        ArtemisDLLWrapper.PrechargeMode(hCamera, ArtemisPrechargeMode.ICPS);
                        Log.LogContinue("set PrechargeMode to ICPS, ");

                        where = "artCamera.FIFO";
                        Log.LogContinue("set FIFO to true, ");

                        where = "artCamera.GetProcessing";
                        ArtemisProcessing processing = ArtemisDLLWrapper.GetProcessing(hCamera);
                        Log.LogContinue("GetProcessing {0}, ", processing);
                        // For colour sensors the interpolation bit is added to the processing the
                        // camera already reports.
                        if( CheckBits( artProps.CCDFlags, (int) ArtemisCCDFlags.ARTEMIS_PROPERTIES_CCDFLAGS_COLOUR) )
                        {
                            processing = processing | ArtemisProcessing.ARTEMIS_PROCESSING_INTERPOLATION;
                            where = "artCamera.SetProcessing";
                            ArtemisDLLWrapper.SetProcessing(hCamera, processing);
                            Log.LogContinue("SetProcessing {0}, ", processing);
                        }

                        where = "artCamera.GetMaxBin";
                        ArtemisDLL.Direct.GetMaxBin(hCamera, out maxBinX, out maxBinY);
                        Log.LogContinue("GetMaxBin {0}, {1}, ", maxBinX, maxBinY);
                        // Example: a camera reporting 16 by 16 is offered at most 8 by 8.
                        if (maxBinX > 8) maxBinX = 8;
                        if (maxBinY > 8) maxBinY = 8;

                        where = "can pulseguide";
                        canPulseGuide = ArtemisPropertiesHelper.HasGuidePort(artProps);

                        where = "has shutter";
                        hasShutter = ArtemisPropertiesHelper.HasShutter(artProps);
                        Log.LogFinish("hasShutter {0}.", hasShutter);

                        // Reset before the query, so a failure leaves zero sensors and the
                        // temperature getters take their fallback paths.
                        numTemperatureSensors = 0;

                        where = "num temp sensors";
                        // A fresh CoolerData is not yet marked valid, so the next GetCoolingInfo
                        // reads the camera.
                        coolerdata = new CoolerData();
                        ArtemisDLL.Direct.GetNmrTemperatureSensors(hCamera, out numTemperatureSensors);
                        Log.LogMessage("Connecting", "numTemperatureSensors {0}", numTemperatureSensors);

                        if (readCoolerInfo)
                        {
                            where = "get cooling info";
                            GetCoolingInfo("Connecting", false);
                            Log.LogMessage("Connecting", "CoolingInfo flags {0}", coolerdata.flags);
                        }

                        where = "init camera properties";
                        // Each connect resets the subframe to the full sensor at bin 1.
                        startX = 0;
                        startY = 0;
                        numX = artProps.NPixelsX;
                        numY = artProps.NPixelsY;
                        binX = 1;
                        binY = 1;
                        // The same minimum is reported as ExposureResolution.
                        minExposure = ((hasShutter) ? 0.2 : 0.001);
                        maxExposure = 3600;

                        where = "can fast readout";
                        canFastReadout = ArtemisPropertiesHelper.HasPreview(artProps);
                        Log.LogStart("Connecting", "minExposure {0}, CanFastReadout {1}", minExposure, canFastReadout);

                        where = "get colour properties";
                        ArtemisColourType colourType;
                        int bayerx, bayery, rgbmatrix, rgboffset;
                        // Colour data from the camera: ignoreCameraColour keeps the profile's
                        // IsColour, but Bayer offsets from the camera replace the profile values
                        // whenever they differ.
                        ArtemisDLL.Direct.ColourProperties(hCamera, out colourType, out bayerx, out bayery, out rgbmatrix, out rgboffset);
                        bool profileChanged = false;
                        bool ignoreCameraColour = true;
                        if (!ignoreCameraColour)
                        {
                            if (IxsalinCamera.IsColour != (colourType == ArtemisColourType.ARTEMIS_COLOUR_RGGB))
                            {
                                profileChanged = true;
                                IxsalinCamera.IsColour = (colourType == ArtemisColourType.ARTEMIS_COLOUR_RGGB);
                            }
                        }
                        // Changed offsets are written back under the serial subkey, so the next
                        // connect loads matching values.
                        if (IxsalinCamera.BayerOffsetX != (short)bayerx || IxsalinCamera.BayerOffsetY != (short)bayery)
                        {
                            profileChanged = true;
                            IxsalinCamera.BayerOffsetX = (short)bayerx;
                            IxsalinCamera.BayerOffsetY = (short)bayery;
                        }

                        if (profileChanged)
                        {
                            where = "write colour data to profile";
                            using (Profile profile = new Profile("Camera"))
                            {
                                profile.WriteValue(DriverId, "IsColour", IxsalinCamera.IsColour.ToString(), usbSerial);
                                profile.WriteValue(DriverId, "BayerOffsetX", IxsalinCamera.BayerOffsetX.ToString(System.Globalization.CultureInfo.InvariantCulture), usbSerial);
                                profile.WriteValue(DriverId, "BayerOffsetY", IxsalinCamera.BayerOffsetY.ToString(System.Globalization.CultureInfo.InvariantCulture), usbSerial);
                                Log.LogContinue(" profile updated");
                            }
                        }
                        Log.LogContinue(" IsColour {0}, BayerOffsetX {1}, BayerOffsetY {2}", IxsalinCamera.IsColour, IxsalinCamera.BayerOffsetX, IxsalinCamera.BayerOffsetY);

                        where = "get description";
                        IxsalinCamera.Description = artProps.Description;

                        Log.LogFinish(" description {0}", artProps.Description);
                    }
                    catch (Exception e)
                    {
                        // Undo this instance's share of a shared entry found above. The count
                        // drops by one, and the device is closed and the entry removed only when
                        // it reaches zero.
                        if (cam != null)
                        {
                            if (System.Threading.Interlocked.Decrement(ref cam.Connections) <= 0)
                            {
                                ArtemisDLL.Direct.Disconnect(hCamera);
                                if (usbSerial != null)
                                {
                                    SharedResources.ConnectedCameras.TryRemove(usbSerial, out cam);
                                }
                            }
                        }
                        // Clearing the handle makes this instance read as disconnected; the
                        // original exception travels as the inner exception.
                        hCamera = IntPtr.Zero;
                        where = string.Format("Connect Error: failed at {0}: {1}", where, e);
                        Log.LogFinish(where);

                        throw new ASCOM.DriverException(where, e);
                    }
                    Log.LogMessage("Connected", "completed");
                }
                else
                {
                    Log.LogMessage("Connected", "set to false");
                    SharedResources.ConnectedCamera cam;
                    // The share count drops by one. The device is closed and removed from the
                    // table only when no shares remain and the table's handle equals this
                    // instance's. The local handle is cleared inside this block.
                    if (SharedResources.ConnectedCameras.TryGetValue(usbSerial, out cam))
                    {
                        if ((System.Threading.Interlocked.Decrement(ref cam.Connections) <= 0) && (cam.Handle == hCamera))
                        {
                            ArtemisDLL.Direct.Disconnect(hCamera);
                            SharedResources.ConnectedCameras.TryRemove(usbSerial, out cam);
                        }
                        hCamera = IntPtr.Zero;
                    }
                }
            }
        }

        public bool CoolerOn
        {
            get
            {
                CheckConnected("CoolerOn", true);
                try
                {
                    // A stale reading forces a fresh CoolingInfo query. The cooler counts as on
                    // only when the on bit is set and the warming bit is clear, so a warming
                    // cooler reads as off.
                    if (coolerOn.UpdateRequired)
                    {
                        GetCoolingInfo("CoolerOn", true);
                        coolerOn.Value = CheckBits((int)coolerdata.flags, (int)ArtemisCoolerFlags.CoolerOn)
                                         && !CheckBits((int)coolerdata.flags, (int)ArtemisCoolerFlags.Warming);
                        Log.LogMessage("CoolerOn", "get CoolerOn {0}", coolerOn.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    return coolerOn.Value;
                }
                catch (Exception e)
                {
                    Log.LogIssue("CoolerOn", "error: {0}", e);
                    // Any failure, library errors included, surfaces as DriverException.
                    throw new DriverException("Get CoolerOn failed", e);
                }
            }
            set
            {
                CheckConnected("CoolerOn", true);
                Log.LogMessage("CoolerOn", "set {0}", value.ToString());
                
                try
                {
                    // The test uses cached flags. If they were never read or the last read failed,
                    // flags are zero and the cooler counts as not controllable. The
                    // PropertyNotImplementedException thrown here reaches the caller wrapped in
                    // DriverException by the handler below.
                    if (!CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.Controllable))
                    {
                        Log.LogIssue("CoolerOn", "set CoolerOn not implemented");
                        throw new PropertyNotImplementedException("CoolerOn", true);
                    }

                    SetCooler(value);
                    // The cache is updated immediately, so a CoolerOn read within the throttle
                    // interval shows the requested state.
                    coolerOn.Value = value;
                }
                catch (Exception e)
                {
                    Log.LogIssue("CoolerOn", string.Format(" error {0}", e));
                    throw new DriverException("Set CoolerOn failed", e);
                }
            }
        }

        /// <summary>
        /// Turning on uses the best control the flags allow. Set-point cooling receives the target
        /// temperature, while power-selectable or on/off coolers are driven at maxlvl. Turning off
        /// requests warm-up only when the on bit is set. Callers reach it through CoolerOn and
        /// SetCCDTemperature.
        /// </summary>
        private void SetCooler(bool value)
        {
            lock (imageLock)
            {

                GetCoolingInfo("SetCooler", false);

                if (value)
                {
                    if (CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.SetPointCooling))
                    {
                        // The cast to int truncates toward zero: a target of -10.7 is sent as -10.
                        ArtemisDLL.Direct.SetCooling(hCamera, (double)(int)targetCcdTemperature);
                        Log.LogMessage("SetCooler", "set {0}", targetCcdTemperature);
                    }
                    else if (CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.SelectablePower))
                    {
                        ArtemisDLL.Direct.SetCooling(hCamera, (double)coolerdata.maxlvl);
                        Log.LogMessage("SetCooler", "set max");
                    }
                    else if (CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.OnOffControl))
                    {
                        ArtemisDLL.Direct.SetCooling(hCamera, (double)coolerdata.maxlvl);
                        Log.LogMessage("SetCooler", "set max");
                    }
                    else
                    {
                        Log.LogMessage("SetCooler", "set CoolerOn not available in camera");
                        throw new PropertyNotImplementedException("CoolerOn", true);
                    }
                }
                else
                {
                    if (CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.CoolerOn))
                    {
                        ArtemisDLL.Direct.CoolerWarmUp(hCamera);
                        Log.LogMessage("SetCooler", "warm CCD");
                    }
                    else
                    {
                        Log.LogMessage("SetCooler", "Cooler is off");
                    }
                }
                // Invalidated so the next read picks up the new cooler state.
                coolerdata.isValid = false;
            }
        }

        public double CoolerPower
        {
            get
            {
                CheckConnected("CoolerPower", true);
                try
                {
                    if (coolerPower.UpdateRequired)
                    {
                        // Marked invalid so the power reflects the camera now, not an earlier
                        // snapshot.
                        coolerdata.isValid = false;
                        GetCoolingInfo("CoolerPower", false);
                        // Power is read when the cooler is on or warming; otherwise it is reported
                        // as 0.
                        bool fullPower = CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.CoolerOn) ||
                                         CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.Warming);
                        if (fullPower)
                        {
                            // The level is scaled to a percentage of maxlvl: level 128 with maxlvl
                            // 255 gives about 50.2.
                            coolerPower.Value = coolerdata.level * 100.0 / coolerdata.maxlvl;
                            Log.LogMessage("CoolerPower", "get {0}, LastCount {1}", coolerPower.Value, coolerPower.LastCount);
                        }
                        else
                            coolerPower.Value = 0.0;
                    }
                    return coolerPower.Value;
                }
                catch (Exception e)
                {
                    Log.LogIssue("CoolerPower", "error {0}", e);
                    throw new DriverException("Get CoolingInfo failed", e);
                }
            }
        }

        public string Description
        {
            get
            {
                CheckConnected("Description", false);
                // Format is manufacturer, description and serial in parentheses; Name returns the
                // same string.
                string txt = string.Format("{0}: {1} ({2})", artProps.Manufacturer, artProps.Description, usbSerial);
                Log.LogMessage("Description", txt);
                return txt;
            }
        }

        public double ElectronsPerADU
        {
            get
            {
                Log.LogMessage("ElectronsPerADU", "not implemented");
                throw new PropertyNotImplementedException("ElectronsPerADU", false);
            }
        }

        public double FullWellCapacity
        {
            get
            {
                Log.LogMessage("FullWellCapacity", "not implemented");
                throw new PropertyNotImplementedException("FullWellCapacity", false);
            }
        }

        public bool HasShutter
        {
            get
            {
                CheckConnected("HasShutter", false);
                Log.LogMessage("HasShutter", "get {0}", hasShutter.ToString());
                return hasShutter;
            }
        }

        public double HeatSinkTemperature
        {
            get
            {
                CheckConnected("HeatSinkTemperature", false);
                GetCoolingInfo("HeatSinkTemperature", false);
                // Without set-point cooling this returns 0.0 instead of throwing; with it, fewer
                // than two sensors throws.
                if (!CheckBits((int) coolerdata.flags, (int) ArtemisCoolerFlags.SetPointCooling))
                {
                    Log.LogIssue("HeatSinkTemperature", "not available");
                    return 0.0;
                }
                if (numTemperatureSensors < 2)
                {
                    Log.LogIssue("HeatSinkTemperature", "no sensor");
                    throw new PropertyNotImplementedException("HeatSinkTemperature", false);
                }
                if (heatSinkTemperature.UpdateRequired)
                {
                    double temperature = 0;
                    // Sensor index 1 is read as the heat sink.
                    ArtemisDLL.Direct.GetTemperatureSensorInfo(hCamera, 1, out temperature);
                    heatSinkTemperature.Value = temperature;
                    Log.LogMessage("HeatSinkTemperature", "get {0}, LastCount {1}", heatSinkTemperature.Value, heatSinkTemperature.LastCount);
                }
                return heatSinkTemperature.Value;
            }
        }

        /// <summary>
        /// Returns the image as a boxed object[width, height] for clients that need variants. It
        /// reads the same native buffer as ImageArray but walks it column by column.
        /// </summary>
        public unsafe Object ImageArrayVariant
        {
            get
            {
                CheckConnected("ImageArrayVariant", true);
                // Only an image the library reports as ready is read; otherwise the
                // InvalidOperationException at the end is thrown.
                if (ImageReady)
                {
                    string where = "";
                    try
                    {
                        lock (imageLock)
                        {
                            Log.LogStart("ImageArrayVariant", "start");

                            where = "artCamera.GetImageData";
                            // Gets the geometry of the ready image. Width and height size the
                            // array; the start and bin values are only stored.
                            ArtemisDLL.Direct.GetImageData(hCamera, out sx, out sy, out width, out height, out bx, out by);
                            where = string.Format(" Array {0},{1}", width, height);
                            Log.LogContinue(where);
                            Array arr = new object[width, height];

                            where = "copy to array";
                            // The buffer holds 16-bit pixels row by row, width pixels per row.
                            ushort* pBuffer = (ushort*)(void*)ArtemisDLL.Direct.ImageBuffer(hCamera);
                            // The outer loop walks columns (iy < width) and the inner loop rows,
                            // stepping p by one row each time. Example with width 4: column 1
                            // reads buffer elements 1, 5, 9 into arr[1, 0], arr[1, 1], arr[1, 2].
                            for (int iy = 0; iy < width; iy++)
                            {
                                ushort* p = pBuffer + iy;
                                for (int ix = 0; ix < height; ix++)
                                {
                                    // SetValue boxes each ushort into the object array.
                                    arr.SetValue(*p, iy, ix);
                                    p += width;
                                }
                            }
                            where = "copy end";

                            Log.LogFinish(" done");
                            
                            return arr;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.LogIssue("ImageArrayVariant", "{0} exception {1}", where, e);
                        throw new DriverException("Get ImageArrayVariant exception", e);
                    }
                }
                Log.LogIssue("artCamera.ImageReady", "return false in ImageArrayVariant");
                throw new InvalidOperationException("ImageArraVariant failed");
            }
        }

        /// <summary>
        /// Returns int[width, height] with x as the first index, filled straight from the native
        /// 16-bit buffer.
        /// </summary>
        public unsafe Object ImageArray
        {
            get
            {
                CheckConnected("ImageArray", true);
                if (ImageReady)
                {
                    try
                    {
                        lock (imageLock)
                        {
                            ArtemisDLL.Direct.GetImageData(hCamera, out sx, out sy, out width, out height, out bx, out by);
                            Log.LogMessage("ImageArray", "Array {0},{1}", width, height);
                            int[,] arr = new int[width, height];
                            ushort* pBuffer = (ushort*)ArtemisDLL.Direct.ImageBuffer(hCamera);
                            // The buffer is read sequentially, row by row: with width 3, element 4
                            // lands in arr[1, 1].
                            for (int iy = 0; iy < height; iy++)
                            {
                                for (int ix = 0; ix < width; ix++)
                                {
                                    arr[ix, iy] = *pBuffer++;
                                }
                            }
                            return arr;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.LogIssue("ImageArray", "exception {0}", e);
                        throw new DriverException("Get ImageArray exception", e);
                    }
                }
                Log.LogIssue("artCamera.ImageReady", "return false in ImageArray");
                throw new InvalidOperationException("ImageArray failed");
            }
        }

        public bool ImageReady
        {
            get
            {
                CheckConnected("ImageReady", true);
                // The library is asked on every call; ImageArray, ImageArrayVariant and
                // PercentCompleted depend on this answer.
                bool ret = ArtemisDLL.Direct.ImageReady(hCamera);
                System.Diagnostics.Debug.WriteLine(string.Format("ImageReady: {0}", ret));
                return ret;
            }
        }

        bool isPulseGuiding;

        public bool IsPulseGuiding
        {
            get
            {
                CheckConnected("IsPulseGuiding", false);
                Log.LogMessage("IsPulseGuiding", "get {0}", isPulseGuiding.ToString());
                // The flag is logged before the capability test; without a guide port the getter
                // throws.
                if (!canPulseGuide) throw new MethodNotImplementedException("PulseGuide");

                return isPulseGuiding;
            }
        }

        public string LastError
        {
            get
            {
                Log.LogMessage("LastError", "get {0}", lastErrorMessage);
                // Empty text means nothing has failed since the last reset, and the property
                // throws instead of returning it.
                switch (lastErrorMessage)
                {
                    case "":
                        throw new InvalidOperationException("LastError: No Error.");
                    default:
                        return lastErrorMessage;
                }
            }
        }

        public double LastExposureDuration
        {
            get
            {
                CheckConnected("LastExposureDuration", true);
                double duration;

                try
                {
                    // The duration comes from the library. A negative value, or no exposure
                    // started by this instance, throws below.
                    duration = ArtemisDLLWrapper.LastExposureDuration(hCamera);
                }
                catch (Exception e)
                {
                    Log.LogIssue("LastExposureDuration", "error {0}", e);
                    throw;
                }

                if (duration < 0 || exposureDuration < 0)
                {
                    throw new InvalidOperationException("LastExposureDuration called before StartExposure");
                }
                Log.LogMessage("LastExposureDuration", "get {0}", duration.ToString(System.Globalization.CultureInfo.CurrentCulture));
                return duration;
            }
        }

        public string LastExposureStartTime
        {
            get
            {
                CheckConnected("LastExposureStartTime", true);
                var startTime = ArtemisDLLWrapper.LastStartTime(hCamera);
                // Replacing the space between date and time with T gives the ISO 8601 date-time
                // form.
                startTime = startTime.Replace(' ', 'T');
                Log.LogMessage("LastExposureStartTime", "get {0}", startTime);
                // The first four characters are parsed as the year. A year below 2000, or no
                // exposure started by this instance, throws.
                if (Int32.Parse(startTime.Substring(0, 4)) < 2000 || exposureDuration < 0)
                {
                    throw new InvalidOperationException("LastExposureStartTime called before StartExposure");
                }
                return startTime;
            }
        }

        public int MaxADU
        {
            get
            {
                Log.LogMessage("MaxADU", "get always 65535");
                // Fixed at the full 16-bit range, matching the ushort pixel buffer.
                return 65535;
            }
        }

        public short MaxBinX
        {
            get
            {
                CheckConnected("MaxBinX", false);
                Log.LogMessage("MaxBinX", "get {0}", maxBinX);
                return (short)maxBinX;
            }
        }

        public short MaxBinY
        {
            get
            {
                CheckConnected("MaxBinY", false);
                Log.LogMessage("MaxBinY", "get {0}", maxBinY);
                return (short)maxBinY;
            }
        }

        public int NumX
        {
            get
            {
                CheckConnected("NumX", false);
                Log.LogMessage("NumX", "get {0}", numX);
                return numX;
            }
            set
            {
                // No range check here; StartExposure checks the subframe against the sensor size.
                if (value == numX)
                    return;
                CheckConnected("NumX", false);
                Log.LogMessage("NumX", "set {0}", value);
                numX = value;
            }
        }

        public int NumY
        {
            get
            {
                CheckConnected("NumY", false);
                Log.LogMessage("NumY", "get {0}", numY);
                return numY;
            }
            set
            {
                if (value == numY)
                    return;
                CheckConnected("NumY", false);
                Log.LogMessage("NumY", "set {0}", value);
                numY = value;
            }
        }

        public double PixelSizeX
        {
            get
            {
                CheckConnected("PixelSizeX", false);
                Log.LogMessage("PixelSizeX", "get {0}", artProps.PixelMicronsX);
                return artProps.PixelMicronsX;
            }
        }

        public double PixelSizeY
        {
            get
            {
                
                CheckConnected("PixelSizeY", false);
                Log.LogMessage("PixelSizeY", "get {0}", artProps.PixelMicronsY);
                return artProps.PixelMicronsY;
            }
        }

        public void PulseGuide(GuideDirections direction, int duration)
        {
            CheckConnected("PulseGuide", true);
            if (!canPulseGuide) throw new MethodNotImplementedException("PulseGuide");

            Log.LogMessage("PulseGuide", "Direction {0}, Duration {1} ", direction, duration);

            lastErrorMessage = "";

            // A zero duration stops guiding instead of sending a pulse.
            if (duration == 0)
            {
                try
                {
                    ArtemisDLLWrapper.StopGuiding(hCamera);
                    Log.LogMessage("PulseGuide", "stop");
                }
                catch (Exception e)
                {
                    Log.LogIssue("artCamera.StopGuiding", "exception {0}", e);
                    throw;
                }
                finally
                {
                    isPulseGuiding = false;
                }
            }
            else
            {
                // Maps ASCOM directions to the library's port indices: north 0, south 1, east 2,
                // west 3. A value not listed keeps 0.
                int guideDirection = 0;
                switch (direction)
                {
                    case GuideDirections.guideSouth:
                        guideDirection = 1;
                        break;
                    case GuideDirections.guideWest:
                        guideDirection = 3;
                        break;
                    case GuideDirections.guideNorth:
                        guideDirection = 0;
                        break;
                    case GuideDirections.guideEast:
                        guideDirection = 2;
                        break;
                }
                try
                {
                    // isPulseGuiding is true only while the wrapper call runs and is cleared in
                    // finally, so IsPulseGuiding reads true only if queried from another thread
                    // during that call.
                    isPulseGuiding = true;
                    ArtemisDLLWrapper.PulseGuide(hCamera, guideDirection, duration);
                }
                catch (Exception e)
                {
                    Log.LogIssue("artCamera.PulseGuide", "exception {0}", e);
                    throw new DriverException("PulseGuide Error", e);
                }
                finally
                {
                    isPulseGuiding = false;
                }
                Log.LogMessage("PulseGuide", "done");
            }
        }

        public double SetCCDTemperature
        {
            get
            {
                CheckConnected("SetCCDTemperature", false);
                // Reading CanSetCCDTemperature may query the camera's cooling flags the first
                // time.
                if (!CanSetCCDTemperature)
                {
                    Log.LogIssue("SetCCDTemperature", "get can is False, coolerdata {0}", coolerdata);
                    throw new PropertyNotImplementedException("SetCCDTemperature", false);
                }
                Log.LogMessage("SetCCDTemperature", "get - target {0}", targetCcdTemperature);
                return targetCcdTemperature;
            }
            set
            {
                CheckConnected("SetCCDTemperature", true);
                // The accepted range is -40 to 20 degrees; values outside it throw before the
                // capability check.
                CheckRange("SetCCDTemperature", value, -40, 20);
                Log.LogMessage("SetCCDTemperature", "set {0}", value);
                if (!CanSetCCDTemperature)
                    throw new PropertyNotImplementedException("SetCCDTemperature", true);
                // An unchanged target returns without touching the profile or the cooler.
                if (Math.Abs(value - targetCcdTemperature) < double.Epsilon)
                    return;
                targetCcdTemperature = value;
                using (Profile profile = new Profile("Camera", true))
                {
                    // Stored with the invariant culture so the connect-time parse reads it back.
                    profile.WriteValue(DriverId, "TargetCCDTemperature", targetCcdTemperature.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                // Reading CoolerOn here may query the camera. Targets below 20 turn cooling on at
                // the new set-point; exactly 20, the top of the range, requests warm-up instead.
                if (setTemperatureEnablesCooling || CoolerOn)
                {
                    SetCooler(value < 20);
                }
            }
        }

        public void SetupDialog()
        {
            Log.LogMessage("SetupDialog", "start, connected {0}", IsConnected);

            // The form is created on the UI thread of the first open form through Invoke; with no
            // open form nothing is shown.
            FormCollection col = Application.OpenForms;
            if (col.Count >= 1)
            {
                var firstForm = col[0];

                firstForm.Invoke(
                        IsConnected ? new MethodInvoker(ShowConnectedForm) : new MethodInvoker(ShowSetupDialog)
                    );

            }
            Log.LogMessage("SetupDialog", "finished");
        }

        SetupDialogForm sdF;

        /// <summary>
        /// Modeless form for a connected camera; sdF holds only the most recent one.
        /// </summary>
        private void ShowConnectedForm()
        {
            sdF = new SetupDialogForm() { AscomCamera = this };
            sdF.Show();
        }

        /// <summary>
        /// Modal dialog for a disconnected camera, disposed when it closes.
        /// </summary>
        private void ShowSetupDialog()
        {
            using (SetupDialogForm f = new SetupDialogForm())
            {
                f.AscomCamera = this;
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Checks state, exposure range, binning and subframe. Then, under imageLock, it sends bin,
        /// subframe, priority, amplifier and dark-mode settings before starting. Validation
        /// failures throw before any native call.
        /// </summary>
        public void StartExposure(double duration, bool light)
        {
            System.Diagnostics.Debug.WriteLine("StartExposure");

            CheckConnected("StartExposure", true);

            Log.LogMessage("StartExposure", "Duration {0}, Light {1}", duration, light);

            // Exposures start only from idle; any other state throws ApplicationException.
            if (CameraState != CameraStates.cameraIdle)
            {
                Log.LogIssue("StartExposure", "camera state not idle");
                throw new ApplicationException("StartExposure - Camera not idle");
            }

            // The range applies to light frames when enabled, so dark frames of any duration pass.
            if (light && checkExposureRange)
            {
                CheckRange("Exposure Duration", duration, minExposure, maxExposure);
            }

            CheckRange("BinX", binX, 1, maxBinX);
            CheckRange("BinY", binY, 1, maxBinY);
            // The subframe is given in binned pixels and converted to sensor pixels. Example:
            // StartX 10 and NumX 100 at bin 2 give sx 20 and width 200. The check then requires 20
            // + 200 = 220 to lie between 21 and the sensor width.
            int sx = startX * binX;
            int sy = startY * binY;
            CheckRange("StartX", sx, 0, artProps.NPixelsX);
            CheckRange("StartY", sy, 0, artProps.NPixelsY);
            int sw = (numX * binX);
            int sh = (numY * binY);
            CheckRange("NumX", sw + sx, sx + 1, artProps.NPixelsX);
            CheckRange("NumY", sh + sy, sy + 1, artProps.NPixelsY);

            lastWidth = numX;
            lastHeight = numY;

            string where = "";
            try
            {
                // Setup and start run under imageLock, so no image read or cooling call
                // interleaves with this sequence.
                lock (imageLock)
                {
                    Log.LogStart("StartExposure: ", "bin {0},{1}: ", binX, binY);
                    where = "artCamera.Bin";
                    ArtemisDLL.Direct.Bin(hCamera, binX, binY);

                    Log.LogContinue("subframe {0},{1}:{2},{3}: ", sx, sy, sw, sh);
                    where = "artCamera.Subframe";
                    ArtemisDLL.Direct.Subframe(hCamera, sx, sy, sw, sh);

                    where = "artCamera.HighPriority";
                    Log.LogContinue("high priority {0}, ", highPriority.ToString());
                    ArtemisDLLWrapper.HighPriority(hCamera, highPriority);

                    where = "artCamera.SetAmplifierSwitched";
                    Log.LogContinue("amplifier switched-{0}, ", (duration > 2.5).ToString());
                    // The amplifier switch is requested for exposures over 2.5 s, and cameras that
                    // reject it with ApplicationException carry on. Example: 3.0 s sets it;
                    // exactly 2.5 s clears it.
                    try { ArtemisDLLWrapper.SetAmplifierSwitched(hCamera, (duration > 2.5)); } catch (ApplicationException) { }

                    // Dark mode is set for non-light frames, and only on cameras with a shutter.
                    if (hasShutter)
                    {
                        Log.LogContinue("set dark mode {0}", (!light).ToString());
                        where = "artCamera.SetDarkMode";
                        ArtemisDLLWrapper.SetDarkMode(hCamera, !light);
                    }

                    // Recorded before the start call, so PercentCompleted and the LastExposure
                    // properties see it; it stays set even if the start call throws.
                    exposureDuration = duration;
                    Log.LogContinue("StartExposure, ");
                    where = "artCamera.StartExposure";
                    // The library takes the duration as a float.
                    ArtemisDLL.Direct.StartExposure(hCamera, (float)duration);

                    Log.LogFinish("started");
                }

            }
            catch (Exception e)
            {
                Log.LogIssue("StartExposure", "{0} exception {1}", where, e);
                throw;
            }
        }

        public int StartX
        {
            get
            {
                CheckConnected("StartX", false);
                Log.LogMessage("StartX", "get {0}", startX);
                return startX;
            }
            set
            {
                if (value == startX)
                    return;
                CheckConnected("StartX", false);
                Log.LogMessage("StartX", "set {0}", value);
                startX = value;
            }
        }

        public int StartY
        {
            get
            {
                CheckConnected("StartY", false);
                Log.LogMessage("StartY", "get {0}", startY);
                return startY;
            }
            set
            {
                if (value == startY)
                    return;
                CheckConnected("StartY", false);
                Log.LogMessage("StartY", "set {0}", value);
                startY = value;
            }
        }

        public void StopExposure()
        {
            System.Diagnostics.Debug.WriteLine("StopExposure");

            CheckConnected("StopExposure", true);

            try
            {
                Log.LogMessage("StopExposure", "");
                ArtemisDLL.Direct.StopExposure(hCamera);
            }
            catch (Exception e)
            {
                Log.LogIssue("StopExposure", "exception {0}", e);
                throw;
            }
        }



        #endregion

        #region ICameraV2 Members

        public short BayerOffsetX
        {
            get
            {
                CheckConnected("BayerOffsetX", false);
                // Monochrome sensors throw NotImplementedException; other sensors return the
                // offsets loaded or updated at connect.
                if (IxsalinCamera.SensorType == SensorType.Monochrome) throw new NotImplementedException("BayerOffsetX not implemented on a monochrome camera");
                return IxsalinCamera.BayerOffsetX;
            }
        }

        public short BayerOffsetY
        {
            get
            {
                CheckConnected("BayerOffsetY", false);
                if (IxsalinCamera.SensorType == SensorType.Monochrome) throw new NotImplementedException("BayerOffsetY not implemented on a monochrome camera");
                return IxsalinCamera.BayerOffsetY;
            }
        }

        public bool CanFastReadout
        {
            get
            {
                CheckConnected("CanFastReadout", false);
                // Computed from the cached properties on each call, separately from the
                // canFastReadout field that FastReadout checks.
                bool canFastReadout = ArtemisPropertiesHelper.HasPreview(artProps);
                Log.LogMessage("CanFastReadout", "get {0}", canFastReadout);
                return canFastReadout;
            }
        }

        public string DriverVersion
        {
            get
            {
                // ToString(2) keeps only the major and minor version parts, while DriverInfo shows
                // the full version.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
            }
        }

        public double ExposureMax
        {
            get { return maxExposure; }
        }

        public double ExposureMin
        {
            get { return minExposure; }
        }

        public double ExposureResolution
        {
            get
            {
                // The reported resolution equals the minimum exposure chosen at connect.
                return minExposure;
            }
        }

        public bool FastReadout
        {
            get
            {
                CheckConnected("FastReadout", false);
                // The capability is fixed at connect from the camera's preview support.
                if (!canFastReadout)
                {
                    throw new PropertyNotImplementedException("FastReadout", false);
                }
                Log.LogMessage("FastReadout", "get {0}", fastReadout);
                return fastReadout;
            }
            set
            {
                CheckConnected("FastReadout", true);
                if (!canFastReadout)
                {
                    throw new PropertyNotImplementedException("FastReadout", true);
                }
                try
                {
                    // The cached value changes only after the library accepts the setting.
                    ArtemisDLLWrapper.SetPreview(hCamera, value);
                    Log.LogMessage("FastReadout", "set {0}", value);
                    fastReadout = value;
                }
                catch (Exception e)
                {
                    Log.LogIssue("FastReadout", "exception {0}", e);
                    throw;
                }
            }
        }

        private bool canFastReadout;

        private bool fastReadout;

        public short Gain
        {
            get
            {
                throw new PropertyNotImplementedException("Gain", false);
            }
            set
            {
                throw new PropertyNotImplementedException("Gain", true);
            }
        }

        public short GainMax
        {
            get
            {
                throw new PropertyNotImplementedException("GainMax", false);
            }
        }

        public short GainMin
        {
            get
            {
                throw new PropertyNotImplementedException("GainMin", false);
            }
        }

        public ArrayList Gains
        {
            get
            {
                throw new PropertyNotImplementedException("Gains", false);
            }
        }

        public short InterfaceVersion
        {
            get { return 2; }
        }

        public short PercentCompleted
        {
            get
            {
                CheckConnected("PercentCompleted", true);
                // The percentage depends on state. While downloading it is the library's download
                // percentage. While exposing it is the elapsed fraction of exposureDuration, so 3
                // s remaining of 10 gives 70. Waiting or reading gives 0. Idle gives 100 with an
                // image ready, else 0. An error state throws.
                switch (CameraState)
                {
                    case CameraStates.cameraDownload:
                        return (short)ArtemisDLL.Direct.DownloadPercent(hCamera);

                    case CameraStates.cameraExposing:
                        // Guards the division when no exposure duration has been recorded.
                        if (exposureDuration <= 0) return 0;
                        float remain = ArtemisDLLWrapper.ExposureTimeRemaining(hCamera);
                        return (short)((1.0 - (remain / exposureDuration)) * 100.0);

                    case CameraStates.cameraWaiting:
                    case CameraStates.cameraReading:
                        return 0;

                    case CameraStates.cameraIdle:
                        return (short)(ImageReady? 100 : 0);

                    default:
                        throw new InvalidOperationException(string.Format("PercentCompleted not valid in the {0} camera state", CameraState));
                }
            }
        }

        public short ReadoutMode
        {
            get
            {
                return 0;
            }
            set
            {
                // Only validates the index: with one mode only 0 passes, and nothing is stored.
                CheckRange("ReadoutMode", value, 0, readoutModes.Count - 1);
            }
        }

        public ArrayList ReadoutModes
        {
            get {
                return readoutModes;
            }
        }

        public string SensorName
        {
            get
            {
                CheckConnected("SensorName", false);
                return IxsalinCamera.SensorName;
            }
        }

        public SensorType SensorType
        {
            get
            {
                CheckConnected("SensorType", false);

                return IxsalinCamera.SensorType;
            }
        }

        public string Action(string actionName, string actionParameters)
        {
            throw new MethodNotImplementedException("Action");
        }

        public void CommandBlind(string command, bool raw)
        {
            throw new MethodNotImplementedException("CommandBlind");
        }

        public bool CommandBool(string command, bool raw)
        {
            throw new MethodNotImplementedException("CommandBool");
        }

        public string CommandString(string command, bool raw)
        {
            throw new MethodNotImplementedException("CommandString");
        }

        /// <summary>
        /// Gives up this instance's share of the shared connection: the handle is cleared, the
        /// count drops by one, and only the last holder disconnects and removes the entry.
        /// Instances without a serial or handle, or whose serial has no entry, return early, so a
        /// second call does nothing.
        /// </summary>
        public void Dispose()
        {
            // A camera that was disconnected holds no share of the connection any more.
            if (String.IsNullOrEmpty(usbSerial) || hCamera == IntPtr.Zero)
            {
                return;
            }
            SharedResources.ConnectedCamera cam;
            if (!SharedResources.ConnectedCameras.TryGetValue(usbSerial, out cam))
            {
                return;
            }
            hCamera = IntPtr.Zero;

            // Other holders remain, so the device stays open for them.
            if (System.Threading.Interlocked.Decrement(ref cam.Connections) > 0)
            {
                return;
            }
            ArtemisDLL.Direct.Disconnect(cam.Handle);
            SharedResources.ConnectedCameras.TryRemove(usbSerial, out cam);
        }

        #endregion

        #region IDriverInfo Members

        public string DriverInfo
        {
            get
            {
                // Description, SensorName and SensorType call CheckConnected, so they are read
                // only on this connected branch.
                if (IsConnected)
                {
                    return string.Format("ASCOM driver version {0}\r\nCamera {1}\r\nSensor Name {2}, Type {3}\r\nIXSALIN API version {4} {5}",
                        System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                        Description,
                        SensorName, SensorType,
                        apiVersion / 100.0,
                        "HSC"); // hsc makes no difference now
                }
                else
                {
                    return String.Format("ASCOM driver version {0}\r\nCamera not connected", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                }
            }
        }

        public string Name
        {
            get { return Description; }
        }

        public ArrayList SupportedActions
        {
            get { return new ArrayList(); }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// The first check needs only a non-zero handle; checkHardware also asks the library
        /// whether the device is still attached. Passing both checks resets lastErrorMessage, so an
        /// older error does not outlive a new call.
        /// </summary>
        private void CheckConnected(string name, bool checkHardware)
        {
            if (hCamera == IntPtr.Zero)
            {
                Log.LogIssue("CheckConnected", string.Format("hCamera is zero: {0}", name));
                throw new NotConnectedException(string.Format("{0}: Not Connected", name));
            }
            if (checkHardware && !IsConnected)
            {
                Log.LogIssue("CheckConnected", string.Format("Camera not connected : {0}", name));
                throw new NotConnectedException(string.Format("Not Connected in {0}", name));
            }
            lastErrorMessage = ""; // old error message reset on new calls
        }

        /// <summary>
        /// A zero handle gives false without calling the library; otherwise the library is asked on
        /// every call.
        /// </summary>
        private bool IsConnected
        {
            get
            {
                if (hCamera == IntPtr.Zero) return false;
                return ArtemisDLL.Direct.IsConnected(hCamera);
            }
        }

        /// <summary>
        /// Tries the library's reconnect on the current handle. If the device is still not
        /// connected, the old handle is closed and a new one is opened at cameraId and stored in
        /// hCamera. Returns whether the library then reports a connection.
        /// </summary>
        private bool Reconnect()
        {
            Log.LogStart("Reconnect", "ReconnectUsb({0})", hCamera);
            ArtemisDLLWrapper.Reconnect(hCamera);
            if (ArtemisDLL.Direct.IsConnected(hCamera))
            {
                Log.LogFinish(" - Reconnected");
                return true;
            }
            Log.LogFinish(" - Reconnect failed");
            Log.LogStart("Reconnect", "start");
            if (hCamera != IntPtr.Zero)
            {
                Log.LogContinue(", Disconnect({0})", hCamera);
                ArtemisDLL.Direct.Disconnect(hCamera);
            }
            Log.LogContinue(", Connect({0})", cameraId);
            hCamera = ArtemisDLL.Direct.Connect(cameraId);
            Log.LogContinue(" = {0}", hCamera);
            if (ArtemisDLL.Direct.IsConnected(hCamera))
            {
                Log.LogFinish(" connected");
                return true;
            }

            Log.LogFinish("Reconnect failed");
            return false;
        }

        /// <summary>
        /// The range is inclusive, so min and max themselves pass. A failure records the message
        /// for LastError and throws InvalidValueException; int arguments such as bin values widen
        /// to double.
        /// </summary>
        private void CheckRange(string name, double value, double min, double max)
        {
            if (value > max || value < min)
            {
                lastErrorMessage = string.Format("Range error in {0}, value is {1}, it should be {2} to {3}", name, value, min, max);
                Log.LogIssue("CheckRange", lastErrorMessage);
                throw new InvalidValueException(name, value.ToString(System.Globalization.CultureInfo.CurrentCulture), string.Format("{0} to {1}", min, max));
            }
        }

        /// <summary>
        /// True only when every bit of bits is set in flags. Flags 0b1011 with bits 0b0011 gives
        /// true; with bits 0b0110 the masked value is 0b0010, so it gives false.
        /// </summary>
        private static bool CheckBits(int flags, int bits) {
            return (((flags) & (bits)) == (bits));
        }
        #endregion

    }
}
