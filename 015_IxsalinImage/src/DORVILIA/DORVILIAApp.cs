/*
 * Builds a camera application around one camera slot that can hold a device found by the device
 * manager, a demo camera, or nothing. Manager updates and the demo switch methods decide what
 * fills the slot. ActiveCameraDetails is set alongside the slot each time it is set and cleared
 * along with it. Every image the active camera generates is turned into a displayable image and
 * pushed into a shared ImageFilter, which feeds the settings, histogram, saver and viewer.
 * DORVILIACameraInfo turns a camera model string into a fixed set of sensor properties, throwing
 * for blank, too-short or unrecognised models.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image.DORVILIA
{
    /// <summary>
    /// Only some of the camera-selection interface members are backed here; SetCamera, the
    /// service/version handlers and AvailableCameras throw NotSupportedException, so callers must
    /// reach cameras through the device manager or the demo methods instead.
    /// </summary>
    public class DORVILIAApp : StandardApp, ICameraApp, IActiveCameraApp, ICameraSelector
    {
        /// <summary>
        /// Shared by the settings, histogram, saver and viewer built in the constructor; every
        /// processed frame enters through its Update method.
        /// </summary>
        protected ImageFilter imageFilter;
        /// <summary>
        /// A single holder whose contents are swapped with Set and Clear, so the viewer and
        /// listeners bound to ActiveCamera at construction keep working when the actual camera
        /// changes.
        /// </summary>
        private Camera2Holder camera;
        private DORVILIADeviceManagerCamera dorviliaCameraManager;
        /// <summary>
        /// True between SetToDemoCam and RevertFromDemoCam; it makes both methods do nothing when
        /// called twice in a row.
        /// </summary>
        private bool isDemoCam;
        private DemoCam2 demoCam;
        /// <summary>
        /// Captured when switching to the demo camera; the shown code stores these values but does
        /// not read them back.
        /// </summary>
        private String preDemoName;
        private String preDemoSerial;
        private SmartHandler<ICameraDetails2> activeCameraDetails;
        /// <summary>
        /// Null until SetMonoHotPixelRemover is called; the value present when a frame arrives is
        /// the one used for that frame.
        /// </summary>
        private IHotPixelRemoverMono monoHotPixelRemover;
        private IDebayer3 debayer;

        /// <summary>
        /// The three lists are created once and passed to CreateImage for every frame, so the same
        /// instances are reused across images.
        /// </summary>
        private IPixelListEditor red;
        private IPixelListEditor green;
        private IPixelListEditor blue;

        /// <summary>
        /// Order matters here: the camera holder must exist before ImageViewer and the
        /// ImageGenerated listener are wired, because both read ActiveCamera, which returns that
        /// field.
        /// </summary>
        protected DORVILIAApp(String appName, ITimingHelper timing, IOSHelperImage osHelper)
            : base(appName, IxsalinApplicationType.Full, timing, Company.DORVILIA)
        {
            // The same DLL object is handed to the device manager further down even when the
            // handle test below fails with a missing DLL.
            IQSIDLL dorviliaDLL = QSIDLL.Direct;
            try
            {
                ///The underlying dll can sometimes be incorrectly initialised so create and free a handle to test if the dll has initialised correctly
                uint handle = dorviliaDLL.CreateHandle();
                // Only DllNotFoundException is caught, so any other exception thrown by the handle
                // test propagates out of this constructor.
                dorviliaDLL.ReleaseHandle(handle);
                // The DLL becomes a child only after a handle was created and released without
                // error; with no DLL installed it is skipped.
                base.AddChild(dorviliaDLL);
            }
            catch (DllNotFoundException)
            {
                //   no DORVILIA dll installed
            }

            // Starts empty; OnDORVILIACameraManagerUpdated or SetToDemoCam fill it later.
            this.camera = new Camera2Holder();
            this.activeCameraDetails = new SmartHandler<ICameraDetails2>();
            this.isDemoCam = false;
            // Built up front but switched off; SetToDemoCam turns it on and places it in the
            // holder.
            this.demoCam = new DemoCam2(timing, this.MemoryMappedFileFactory);
            this.preDemoName = String.Empty;
            this.preDemoSerial = String.Empty;

            // AddChild returns the object it registers, so the writer can be captured and passed
            // straight to the device manager.
            FastModeStreamWriter fastModeStreamWriter = base.AddChild(new FastModeStreamWriter(timing, Tools.GetDataDir(appName)));


            // Camera settings are kept under a "Cameras" folder inside the settings directory.
            this.dorviliaCameraManager = base.AddChild(new DORVILIADeviceManagerCamera(timing, Path.Combine(SettingsDir, "Cameras"), dorviliaDLL, fastModeStreamWriter));
            // Every change the manager reports runs OnDORVILIACameraManagerUpdated, which may
            // connect or clear the active camera.
            base.AddListen(this.dorviliaCameraManager, OnDORVILIACameraManagerUpdated);

            imageFilter = base.AddChild(new ImageFilter(timing, osHelper, null, this.MemoryMappedFileFactory, BitmapType.WritableBitmap));
            ImageSettings = new ImageSettings(imageFilter.Filters);
            // Auto ranging is switched on by default, using the Medium calculator.
            ImageSettings.AutoRange.Value = true;
            ImageSettings.AutoRangeType.Value = AutoRangeCalculatorType.Medium;
            ImageHistogram = new ImageHistogram(imageFilter);
            // Images are saved as JPEG in the data directory, rendered as they appear on screen
            // rather than from raw data.
            ImageSaver = new ImageSaver(appName, DataDir, imageFilter, this.MemoryMappedFileFactory, ImageSaveType.JPEG, ImageSaveTypeFlags.JPEG, ImageSaverMode.AsOnScreen);
            // The viewer wraps the holder, not a specific camera, so it follows whatever the
            // holder is later set to.
            ImageViewer = new ImageViewer(new ImageViewerCamera(this.ActiveCamera), imageFilter, true);

            red = new PixelList();
            green = new PixelList();
            blue = new PixelList();

            // Subscribes through the holder, so frames from the demo camera and from a real device
            // both reach OnImageGenerated.
            base.AddListen(this.ActiveCamera.ImageGenerated, this.OnImageGenerated);
        }

        /// <summary>
        /// Reacts to device list changes. A connected camera is never replaced. With no usable
        /// selection, only a camera whose manufacturer reads "DORVILIA" is cleared. Otherwise the
        /// selected device is connected and installed.
        /// </summary>
        private void OnDORVILIACameraManagerUpdated()
        {
            // While the current camera is connected, a manager update leaves it untouched, so
            // devices appearing or disappearing cannot interrupt a session.
            if (camera.Connection.IsConnected())
            {
                return;
            }

            // An empty device list and a selected device with a blank serial are treated the same
            // way, as no camera available.
            if (dorviliaCameraManager.Count == 0 || String.IsNullOrEmpty(dorviliaCameraManager.SelectedDevice.Value.Serial))
            {
                // Only a camera reporting manufacturer "DORVILIA" is removed; a camera from any
                // other manufacturer is left in place.
                if (camera.Manufacturer.Value == "DORVILIA")
                {
                    camera.Clear();
                    activeCameraDetails.ClearValue();
                }
            }
            else
            {
                // The connect toggle is switched on before the holder takes the manager's camera,
                // so the camera is being connected when it is installed.
                dorviliaCameraManager.ConnectDisconnectToggle.DoOn();
                camera.Set(dorviliaCameraManager.Camera);
                activeCameraDetails.SetValue(camera);

            }
        }

        /// <summary>
        /// Stops any running exposure, records the current camera's name and serial, then puts the
        /// demo camera into the holder and the details handler. A second call while already in demo
        /// mode returns at once.
        /// </summary>
        public void SetToDemoCam()
        {
            if (isDemoCam)
                return;

            // Stopped on the outgoing camera before the swap, because once Set runs the holder
            // refers to the demo camera.
            camera.StopExposure();

            // Read from the holder before Set, so these are the outgoing camera's values, not the
            // demo camera's.
            preDemoName = camera.Name.Value;
            preDemoSerial = camera.SerialNumber.Value;
            demoCam.IsOn.Value = true;
            // The demo camera is switched on before it is installed, so it is already active when
            // ImageViewer and listeners first see it.
            camera.Set(demoCam);
            activeCameraDetails.SetValue(demoCam);
            isDemoCam = true;
        }

        /// <summary>
        /// Leaves demo mode by switching the demo camera off and installing the manager's current
        /// camera; with no devices at all, the holder and details are cleared. Does nothing unless
        /// demo mode is active.
        /// </summary>
        public void RevertFromDemoCam()
        {
            if (!isDemoCam)
                return;

            demoCam.IsOn.Value = false;
            // This local shadows the field of the same name; the field is written through
            // this.camera in the branches below.
            ICamera2 camera = dorviliaCameraManager.Camera;
            if (camera != null)
            {
                this.camera.Set(camera);
                activeCameraDetails.SetValue(camera);
            }
            else
            {
                // In this branch the manager's Camera was null; with devices still listed, the
                // holder is set from the manager again and the details handler is pointed at the
                // holder.
                if (dorviliaCameraManager.Count > 0)
                {
                    this.camera.Set(dorviliaCameraManager.Camera);
                    activeCameraDetails.SetValue(this.camera);
                }
                else
                {
                    // With no devices left, the holder is emptied, so ActiveCamera has nothing to
                    // expose until the manager reports a device.
                    this.camera.Clear();
                    activeCameraDetails.ClearValue();
                }
            }
            // Cleared last, after every branch has set or cleared the holder.
            isDemoCam = false;
        }

        /// <summary>
        /// The dimensions are applied even when demo mode is already on, because SetToDemoCam only
        /// returns early after this call has run. For example, calling it twice with different
        /// sizes resizes the demo camera the second time without re-installing it.
        /// </summary>
        protected void SetDemoCamDimensions(int width, int height)
        {
            demoCam.SetDimensions(width, height);
            SetToDemoCam();

        }

        protected void UpdateImageFilter(IImage image)
        {
            imageFilter.Update(image);
        }

        /// <summary>
        /// Runs for each frame from the active camera. Subclasses can override it to change
        /// processing, and UpdateImageFilter lets them push their own image instead.
        /// </summary>
        protected virtual void OnImageGenerated(IRawImage image)
        {
            // The hot pixel remover and debayer in use are whatever was last set through the
            // setters, or null if they were never set.
            imageFilter.Update(image.CreateImage(monoHotPixelRemover, debayer, red, green, blue));
        }

        /// <summary>
        /// Takes effect from the next generated frame; frames already processed are not
        /// reprocessed.
        /// </summary>
        protected void SetMonoHotPixelRemover(IHotPixelRemoverMono monoHotPixelRemover)
        {
            this.monoHotPixelRemover = monoHotPixelRemover;
        }

        protected void SetDebayer(IDebayer3 debayer)
        {
            this.debayer = debayer;
        }

        #region ICameraApp Members

        /// <summary>
        /// The demo camera exists for the app's whole lifetime, whether or not it is the active
        /// camera.
        /// </summary>
        public IDemoCam2 DemoCam
        {
            get { return demoCam; }

        }

        /// <summary>
        /// Returns the holder itself, so callers keep a stable reference while the camera inside it
        /// changes.
        /// </summary>
        public ICamera2 ActiveCamera
        {
            get { return camera; }

        }

        /// <summary>
        /// Set and cleared together with the holder in the manager handler and the demo switch
        /// methods.
        /// </summary>
        public ISmartHandler<ICameraDetails2> ActiveCameraDetails
        {
            get { return activeCameraDetails; }

        }

        public IImageFilter ImageFilter
        {
            get { return imageFilter; }

        }

        /// <summary>
        /// Getter-only auto-properties like this one are assigned once in the constructor and
        /// cannot be replaced afterwards.
        /// </summary>
        public IImageSettings ImageSettings
        {
            get;

        }

        public IImageHistogram ImageHistogram
        {
            get;

        }

        public IImageSaver ImageSaver
        {
            get;

        }

        public IImageViewer ImageViewer
        {
            get;

        }

        #endregion

        public DORVILIADeviceManagerCamera DorviliaCameraManager
        {
            get { return dorviliaCameraManager; }
        }

        #region ISimpleCameraApp Members

        /// <summary>
        /// Throws on every call; the camera in use is chosen through the device manager or the demo
        /// methods.
        /// </summary>
        public void SetCamera(ICameraDetails2 details)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ISimpleCameraApp Members


        /// <summary>
        /// Each of these handlers throws when read, so no binding or listener can be attached to
        /// them.
        /// </summary>
        public ISmartHandler<bool> IsConnectedToService
        {
            get { throw new NotSupportedException(); }
        }

        public ISmartHandler<int> APIVersion
        {
            get { throw new NotSupportedException(); }
        }

        public ISmartHandler<int> DLLVersion
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region ICameraSelector Members

        /// <summary>
        /// Reading this throws; the device list is available through DorviliaCameraManager instead.
        /// </summary>
        public IArray<ICameraDetails2> AvailableCameras
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

    }

    /// <summary>
    /// Immutable description of a camera's sensor, filled entirely by the constructor from the
    /// model string; every setter is private.
    /// </summary>
    public class DORVILIACameraInfo
    {
        public string BaseModel { get; private set; }
        public CcdSensorBlueEnhancedEnum BlueEnhanced { get; private set; }
        public CcdSensorClassEnum CcdClass { get; private set; }
        public ushort CcdColumnsImage { get; private set; }
        public ushort CcdColumnsOffset { get; private set; }
        public ushort CcdColumnsTotal { get; private set; }
        public CcdSensorManufacturerEnum CcdManufacturer { get; private set; }
        public CcdSensorTypeEnum CcdType { get; private set; }
        public ushort CcdPixelXDimension { get; private set; }
        public ushort CcdPixelYDimension { get; private set; }
        public ushort CcdRowsImage { get; private set; }
        public ushort CcdRowsOffset { get; private set; }
        public ushort CcdRowsTotal { get; private set; }
        public ushort? FullWell { get; private set; }
        public double? Gain { get; private set; }
        public double? GainHigh { get; private set; }
        public double? GainLow { get; private set; }
        /// <summary>
        /// Derived rather than stored, so it is always the opposite of HasMonochromeCcd; a model
        /// containing "C" reports colour.
        /// </summary>
        public bool HasColorCcd { get { return !HasMonochromeCcd; } }
        /// <summary>
        /// Likewise derived as the opposite of HasSingleGain.
        /// </summary>
        public bool HasDualGain { get { return !HasSingleGain; } }
        public bool HasElectronicShutter { get; private set; }
        public bool HasMonochromeCcd { get; private set; }
        public bool HasSingleGain { get; private set; }
        public int WellCapacity { get; private set; }

        /// <summary>
        /// Turns CcdType into display text. The ALG variants share the text of their base sensor,
        /// for example ICX814ALG gives "ICX814".
        /// </summary>
        public string CcdTypeString
        {
            get
            {
                switch (CcdType)
                {
                    case CcdSensorTypeEnum.KAF_0402:        return "KAF-0402";
                    case CcdSensorTypeEnum.KAF_1603:        return "KAF-1603";
                    case CcdSensorTypeEnum.KAF_3200:        return "KAF-3200";
                    case CcdSensorTypeEnum.KAF_8300:        return "KAF-8300";
                    case CcdSensorTypeEnum.KAF_16200:       return "KAF-16200";
                    case CcdSensorTypeEnum.KAI_2020:        return "KAI-2020";
                    case CcdSensorTypeEnum.KAI_04022:       return "KAI-04022";
                    case CcdSensorTypeEnum.ICX674:          return "ICX674";
                    case CcdSensorTypeEnum.ICX694:          return "ICX694";
                    case CcdSensorTypeEnum.ICX694ALG:       return "ICX694";
                    case CcdSensorTypeEnum.ICX814:          return "ICX814";
                    case CcdSensorTypeEnum.ICX814ALG:       return "ICX814";
                    case CcdSensorTypeEnum.ICX834:          return "ICX834";
                    case CcdSensorTypeEnum.IMX571:          return "IMX571";
                    case CcdSensorTypeEnum.IMX455:          return "IMX455";
                    // Each sensor type that the constructor assigns has a case above, so an object
                    // built by the constructor never reaches this throw.
                    default:                                throw new Exception("Unknown CCD type");
                }
            }
        }

        /// <summary>
        /// Parses a model string by taking its run of leading digits as BaseModel and looking that
        /// up in a fixed table of sensor properties. Suffix letters and trailing characters then
        /// set CcdClass and colour. For example " 683c " becomes "683C", gives BaseModel "683", a
        /// KAF_8300 sensor, Enhanced class and colour. Blank, too-short or unknown models throw.
        /// </summary>
        public DORVILIACameraInfo(String model)
        {
            // Trimming first means surrounding spaces do not count toward the length check;
            // upper-casing makes the later "E" and "C" tests match lower-case input too.
            model = model.Trim().ToUpper();

            // A null model would fail on Trim above before reaching this check; this one catches
            // strings that are empty after trimming.
            if (String.IsNullOrEmpty(model)) throw new Exception("Error while retrieving model string from camera (value is blank)");
            // Rejects one- and two-character models, for example "50", before any digit parsing.
            if (model.Length < 3) throw new Exception("Error while retrieving model string from camera (value = " + model + ")");

            //    get the numeric code at the start of the name

            for (int i = 0; i < model.Length; i++)
            {
                // Parsing stops at the first non-digit, so "503C" yields "503". Digits after a
                // letter are not included, but a digit directly after the number is, so "5031"
                // yields "5031" and is rejected as unknown below.
                if (!Char.IsDigit(model[i])) break;
                // BaseModel starts as null, and concatenating onto null gives just the digit, so
                // the first pass turns null into "5".
                this.BaseModel += model[i].ToString();
            }

            // Set here so that models whose case below does not assign FullWell still end with
            // null.
            this.FullWell = null;

            // Matched as an exact string, so "0503" or "50" do not match "503". A model with no
            // leading digits leaves BaseModel null, which falls to the default case.
            switch (this.BaseModel)
            {
                //    KAF-0402
                case "503":
                    this.BlueEnhanced       = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType            = CcdSensorTypeEnum.KAF_0402;
                    this.CcdColumnsImage    = 768;
                    this.CcdColumnsOffset   = 14;
                    this.CcdColumnsTotal    = 796;
                    this.CcdManufacturer    = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh           = null;
                    this.GainLow            = null;
                    this.Gain               = 2.63;
                    this.HasSingleGain      = true;
                    this.HasElectronicShutter   = false;
                    this.CcdPixelXDimension = 900;
                    this.CcdPixelYDimension = 900;
                    this.CcdRowsImage       = 512;
                    this.CcdRowsOffset      = 4;
                    this.CcdRowsTotal       = 520;
                    this.WellCapacity       = 100000;
                    break;

                // Holds exactly the same values as "503"; both numbers describe the same sensor
                // setup.
                case "504":
                    this.BlueEnhanced       = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType            = CcdSensorTypeEnum.KAF_0402;
                    this.CcdColumnsImage    = 768;
                    this.CcdColumnsOffset   = 14;
                    this.CcdColumnsTotal    = 796;
                    this.CcdManufacturer    = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh           = null;
                    this.GainLow            = null;
                    this.Gain               = 2.63;
                    this.HasSingleGain      = true;
                    this.HasElectronicShutter   = false;
                    this.CcdPixelXDimension = 900;
                    this.CcdPixelYDimension = 900;
                    this.CcdRowsImage       = 512;
                    this.CcdRowsOffset      = 4;
                    this.CcdRowsTotal       = 520;
                    this.WellCapacity       = 100000;
                    break;

                case "516":
                    this.BlueEnhanced       = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType            = CcdSensorTypeEnum.KAF_1603;
                    this.CcdColumnsImage    = 1536;
                    this.CcdColumnsOffset   = 14;
                    this.CcdColumnsTotal    = 1564;
                    this.CcdManufacturer    = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh           = null;
                    this.GainLow            = null;
                    this.Gain               = 2.72;
                    this.HasSingleGain      = true;
                    this.HasElectronicShutter   = false;
                    this.CcdPixelXDimension = 900;
                    this.CcdPixelYDimension = 900;
                    this.CcdRowsImage       = 1024;
                    this.CcdRowsOffset      = 4;
                    this.CcdRowsTotal       = 1032;
                    this.WellCapacity       = 100000;
                    break;

                case "532":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType = CcdSensorTypeEnum.KAF_3200;
                    this.CcdColumnsImage = 2184;
                    this.CcdColumnsOffset = 46;
                    this.CcdColumnsTotal = 2267;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = null;
                    this.GainLow = null;
                    this.Gain = 1.34;
                    this.HasSingleGain = true;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 680;
                    this.CcdPixelYDimension = 680;
                    this.CcdRowsImage = 1472;
                    this.CcdRowsOffset = 34;
                    this.CcdRowsTotal = 1510;
                    this.WellCapacity = 55000;
                    break;

                case "520":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAI_2020;
                    this.CcdColumnsImage = 1600;
                    this.CcdColumnsOffset = 24;
                    this.CcdColumnsTotal = 1648;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 0.75;
                    this.GainLow = 1.86;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 1200;
                    this.CcdRowsOffset = 6;
                    this.CcdRowsTotal = 1214;
                    this.WellCapacity = 40000;
                    break;

                case "540":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAI_04022;
                    this.CcdColumnsImage = 2048;
                    this.CcdColumnsOffset = 44;
                    this.CcdColumnsTotal = 2136;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 0.74;
                    this.GainLow = 1.84;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 2048;
                    this.CcdRowsOffset = 16;
                    this.CcdRowsTotal = 2072;
                    this.WellCapacity = 40000;
                    break;

                case "583":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAF_8300;
                    this.CcdColumnsImage = 3326;
                    this.CcdColumnsOffset = 43;
                    this.CcdColumnsTotal = 3448;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;

                    this.GainHigh = 0.48;
                    this.GainLow = 1.07;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 2504;
                    this.CcdRowsOffset = 46;
                    this.CcdRowsTotal = 2574;
                    this.WellCapacity = 25500;
                    break;

                case "604":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType = CcdSensorTypeEnum.KAF_0402;
                    this.CcdColumnsImage = 768;
                    this.CcdColumnsOffset = 14;
                    this.CcdColumnsTotal = 796;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 1.85;
                    this.GainLow = 4.1;
                    this.Gain = null;
                    this.HasSingleGain = true;

                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 900;
                    this.CcdPixelYDimension = 900;
                    this.CcdRowsImage = 512;
                    this.CcdRowsOffset = 4;
                    this.CcdRowsTotal = 520;
                    this.WellCapacity = 100000;
                    break;

                case "616":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType = CcdSensorTypeEnum.KAF_1603;
                    this.CcdColumnsImage = 1536;
                    this.CcdColumnsOffset = 14;
                    this.CcdColumnsTotal = 1564;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 1.93;
                    this.GainLow = 4.27;
                    this.Gain = null;
                    this.HasSingleGain = true;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 900;
                    this.CcdPixelYDimension = 900;
                    this.CcdRowsImage = 1024;
                    this.CcdRowsOffset = 4;
                    this.CcdRowsTotal = 1032;
                    this.WellCapacity = 100000;
                    break;

                case "632":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.BlueEnhanced;
                    this.CcdType = CcdSensorTypeEnum.KAF_3200;
                    this.CcdColumnsImage = 2184;
                    this.CcdColumnsOffset = 46;
                    this.CcdColumnsTotal = 2267;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 0.97;
                    this.GainLow = 2.15;
                    this.Gain = null;
                    this.HasSingleGain = true;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 680;
                    this.CcdPixelYDimension = 680;
                    this.CcdRowsImage = 1472;
                    this.CcdRowsOffset = 34;
                    this.CcdRowsTotal = 1510;
                    this.WellCapacity = 55000;
                    break;

                case "620":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAI_2020;
                    this.CcdColumnsImage = 1600;
                    this.CcdColumnsOffset = 24;
                    this.CcdColumnsTotal = 1648;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;

                    this.GainHigh = 0.66;
                    this.GainLow = 1.45;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 1200;
                    this.CcdRowsOffset = 6;
                    this.CcdRowsTotal = 1214;
                    this.WellCapacity = 40000;
                    break;

                case "640":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAI_04022;
                    this.CcdColumnsImage = 2048;
                    this.CcdColumnsOffset = 44;
                    this.CcdColumnsTotal = 2136;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 0.67;
                    this.GainLow = 1.48;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 2048;
                    this.CcdRowsOffset = 16;
                    this.CcdRowsTotal = 2072;
                    this.WellCapacity = 40000;
                    break;

                case "683":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAF_8300;
                    this.CcdColumnsImage = 3326;
                    this.CcdColumnsOffset = 43;
                    this.CcdColumnsTotal = 3448;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 0.48;
                    this.GainLow = 1.07;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 2504;
                    this.CcdRowsOffset = 46;
                    this.CcdRowsTotal = 2574;
                    this.WellCapacity = 25500;
                    this.FullWell = null;
                    break;

                case "628":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.ICX674;
                    this.CcdColumnsImage = 1940;
                    this.CcdColumnsOffset = 41;
                    this.CcdColumnsTotal = 2020;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Sony;
                    this.GainHigh = null;
                    this.GainLow = null;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 454;
                    this.CcdPixelYDimension = 454;
                    this.CcdRowsImage = 1460;
                    this.CcdRowsOffset = 19;
                    this.CcdRowsTotal = 1479;
                    // Each case sets every sensor field itself, so adding a model means copying a
                    // full block; a field left out keeps the value from the null initialisation
                    // above or its type default.
                    this.WellCapacity = 0;
                    this.FullWell = 215;
                    break;
                case "660":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.ICX694;
                    this.CcdColumnsImage = 2758;
                    this.CcdColumnsOffset = 41;
                    this.CcdColumnsTotal = 2838;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Sony;
                    this.GainHigh = null;
                    this.GainLow = null;
                    // In the cases that use FullWell, WellCapacity is set to 0 and FullWell holds
                    // the figure instead.
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 454;
                    this.CcdPixelYDimension = 454;
                    this.CcdRowsImage = 2208;
                    this.CcdRowsOffset = 19;
                    this.CcdRowsTotal = 2224;
                    this.WellCapacity = 0;
                    this.FullWell = 190;
                    break;

                case "690":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.ICX814;
                    this.CcdColumnsImage = 3388;
                    this.CcdColumnsOffset = 41;
                    this.CcdColumnsTotal = 3468;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Sony;
                    this.GainHigh = null;
                    this.GainLow = null;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 369;
                    this.CcdPixelYDimension = 369;
                    this.CcdRowsImage = 2712;
                    this.CcdRowsOffset = 25;
                    this.CcdRowsTotal = 2728;
                    this.WellCapacity = 0;
                    this.FullWell = 175;
                    break;
                case "6120":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.ICX834;
                    this.CcdColumnsImage = 4250;
                    this.CcdColumnsOffset = 41;
                    this.CcdColumnsTotal = 4330;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Sony;
                    this.GainHigh = null;
                    this.GainLow = null;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = true;
                    this.CcdPixelXDimension = 310;
                    this.CcdPixelYDimension = 310;
                    this.CcdRowsImage = 2838;
                    this.CcdRowsOffset = 33;
                    this.CcdRowsTotal = 2854;
                    this.WellCapacity = 0;
                    this.FullWell = 90;
                    break;
                case "6162":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.KAF_16200;
                    this.CcdColumnsImage = 3326;
                    this.CcdColumnsOffset = 43;
                    this.CcdColumnsTotal = 3448;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Kodak;
                    this.GainHigh = 0.48;
                    this.GainLow = 1.07;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 740;
                    this.CcdPixelYDimension = 740;
                    this.CcdRowsImage = 2504;
                    this.CcdRowsOffset = 46;
                    this.CcdRowsTotal = 2574;
                    this.WellCapacity = 25500;
                    this.FullWell = null;
                    break;
                case "726":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.IMX571;
                    this.CcdColumnsImage = 6248;
                    this.CcdColumnsOffset = 24;
                    this.CcdColumnsTotal = 6272;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Sony;
                    this.GainHigh = 0.48;
                    this.GainLow = 1.07;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 376;
                    this.CcdPixelYDimension = 376;
                    this.CcdRowsImage = 4176;
                    this.CcdRowsOffset = 22;
                    this.CcdRowsTotal = 4198;
                    this.WellCapacity = 51000;
                    this.FullWell = null;
                    break;
                case "760":
                    this.BlueEnhanced = CcdSensorBlueEnhancedEnum.Standard;
                    this.CcdType = CcdSensorTypeEnum.IMX455;
                    this.CcdColumnsImage = 9576;
                    this.CcdColumnsOffset = 22;
                    this.CcdColumnsTotal = 9598;
                    this.CcdManufacturer = CcdSensorManufacturerEnum.Sony;
                    this.GainHigh = 0.0;
                    this.GainLow = 0.0;
                    this.Gain = null;
                    this.HasSingleGain = false;
                    this.HasElectronicShutter = false;
                    this.CcdPixelXDimension = 376;
                    this.CcdPixelYDimension = 376;
                    this.CcdRowsImage = 6380;
                    this.CcdRowsOffset = 24;
                    this.CcdRowsTotal = 6404;
                    this.WellCapacity = 51000;
                    this.FullWell = null;
                    break;
                // Any base number not listed above, including a null BaseModel, ends construction
                // with this exception, so no object is built for unknown models.
                default:
                    throw new Exception("Unknown camera model; unable to determine CCD type");
            }

            //    add ccd classes separately
            if (model.EndsWith("1"))
            {
                // Suffix checks run in this order on the whole upper-cased model, so only the last
                // character decides: "583E" gives Extended, while "583" ends in "3" and falls to
                // the sensor-type switch.
                this.CcdClass = CcdSensorClassEnum.Performance;
            }
            else if (model.EndsWith("2"))
            {
                this.CcdClass = CcdSensorClassEnum.Custom;
            }
            else if (model.EndsWith("E"))
            {
                this.CcdClass = CcdSensorClassEnum.Extended;
            }
            else
            {
                // Without a recognised last character the class comes from the sensor type; for
                // example "532" ends in "2" and is Custom, but "503" ends in "3" and gets Standard
                // from KAF_0402.
                switch (this.CcdType)
                {
                    case CcdSensorTypeEnum.KAF_0402:
                    case CcdSensorTypeEnum.KAF_1603:
                    case CcdSensorTypeEnum.KAF_3200:
                        this.CcdClass = CcdSensorClassEnum.Standard;
                        break;
                    case CcdSensorTypeEnum.KAF_8300:
                    case CcdSensorTypeEnum.KAI_2020:
                    case CcdSensorTypeEnum.KAI_04022:
                    case CcdSensorTypeEnum.ICX674:
                    case CcdSensorTypeEnum.ICX694:
                    case CcdSensorTypeEnum.ICX814:
                    case CcdSensorTypeEnum.ICX694ALG:
                    case CcdSensorTypeEnum.ICX814ALG:
                        this.CcdClass = CcdSensorClassEnum.Enhanced;
                        break;
                    // ICX834, KAF_16200, IMX571 and IMX455 have no entry here, so a model such as
                    // "760" leaves CcdClass at its enum's default value.
                    default:
                        break;
                }
            }

            //    determine if camera is monochrome or color (Bayer matrix), using the 'C' designation
            if (model.Contains("C"))
            {
                // Checks for "C" anywhere in the upper-cased model, not only in a suffix; the base
                // digits can never contain it, so only the trailing text decides between colour
                // and monochrome.
                this.HasMonochromeCcd = false;
            }
            else
            {
                this.HasMonochromeCcd = true;
            }
        }
    }
}
