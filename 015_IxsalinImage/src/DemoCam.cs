namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;
    using static Ixsalin.Core.Performance;

    /// <summary>
    /// The demo cam is used to test camera integration quickly and easily
    /// </summary>
    public class DemoCam : CameraBase, IDemoCamEditor, IAvailableCamera
    {
        /// <summary>
        /// The serial number of the demo camera
        /// </summary>
        public const string DemoCamSerial = "DemoCam";

        /// <summary>
        /// The name of the demo camera
        /// </summary>
        public const string DemoCamName = "Replay Cam";

        #region fields

        private CameraDetails details;

        private bool isWaitingForImage;
        private DateTime imageStartTime;
        private TimeSpan exposureTime;

        private IxsalinDirectory imageDirectory;

        private ImagePathManager pathManager;

        private FITSReader fitsReader;

        private ISettingEditor settingsEditor;

        private bool saveRawData;
        private bool setExposureSettings;
        private bool setStackingSettings;
        private bool ignoreExposureTime;
        private bool isBinning;

        #endregion

        #region constructor

        /// <summary>
        /// Creates a Demo Cam byusing the specified Timing Helper
        /// </summary>
        /// <param name="timing">The timing helper</param>
        public DemoCam(ITimingHelper timing) : base(timing) {
            IsOn = false;

            details = new CameraDetails();

            //fits reader for reading images
            fitsReader = new FITSReader(HotPixelRemoversMono.WalkingGrid, new Debayer(null));

            //path manager for iterating over image locations
            imageDirectory = new IxsalinDirectory();
            imageDirectory.Updated += AssertConnected;
            pathManager = new ImagePathManager(imageDirectory);
            //listen to changes on the path manager
            pathManager.ManualFileChange += OnManualFileChange;

            // create empty versions
            CoolingControl = EmptyCreator.Create<ICoolingControl>();

            //set some values
            saveRawData = false;

            setExposureSettings = false;
            setStackingSettings = false;
            ignoreExposureTime = false;

            isBinning = false;

            AssertConnected();
        }

        #endregion

        #region shutdown

        /// <summary>
        /// Does the shutdown from the base class
        /// </summary>
        protected override void DoShutdown() {
            Disconnect();
            base.DoShutdown();
        }

        #endregion

        #region timing

        private void Cycle() {
            if (!isWaitingForImage) { return; }
            //wait until exposure time has finished
            if (!ignoreExposureTime && DateTime.Now - imageStartTime < exposureTime) { return; }
            //get the path
            //if its at then we are done.
            if (pathManager.IsAtEnd) {
                isWaitingForImage = false;
                SetStatus(CameraStatus.Standby);
                return;
            }
            string path;
            if (!pathManager.TryGetNextFitFile(out path)) {
                isWaitingForImage = false;
                SetStatus(CameraStatus.Standby);
                return;
            }

            //create the image
            IRawImage image = GenerateRawImage(path);
            if (image == null) { return; }
            //reset up everything for taking next image
            isWaitingForImage = false;

            //allow for the performance counters
            App.Start(IxsalinImagePerformanceSections.Transmission);
            FireImageGenerated(image);
            SetStatus(CameraStatus.Standby);
            App.Stop(IxsalinImagePerformanceSections.Transmission);
            App.FireUpdated();
        }
        #endregion

        private IRawImage GenerateRawImage(string file) {
            App.Start(IxsalinImagePerformanceSections.Imaging);

            ImageType type = ColourMode.Value == CameraColourMode.Colour ? ImageType.Colour : ImageType.Mono;
            if (isBinning) {
                type = ImageType.Mono;
            }
            fitsReader.DefaultType = type;

            //use the fits reader to get the image
            IRawImage image = fitsReader.ReadRawImage(file, settingsEditor != null ? settingsEditor.ExposureTime.TotalSeconds : exposureTime.TotalSeconds);

            App.Stop(IxsalinImagePerformanceSections.Imaging);
            if (settingsEditor != null) {
                settingsEditor.SetFromFile(pathManager.GetNextSettingsFile(), setExposureSettings, setStackingSettings);
            }
            return image;
        }

        #region connection

        /// <summary>
        /// Connects a Demo Camera to the App
        /// </summary>
        /// <returns></returns>
        public bool Connect() {
            if (IsConnected.Value) { return true; }
            if (!imageDirectory.IsValid.Value) { return false; }
            Timing.AddRepeat(Cycle, "DemoCam-Cycle");

            details.Protocol = 666;
            details.Manufacturer = "Ixsalin";
            details.Description = "Demo Cam";

            SetStatus(CameraStatus.Standby);

            return true;
        }

        /// <summary>
        /// Disconnects the Demo Camera from the app
        /// </summary>
        public void Disconnect() {
            if (!IsConnected.Value) { return; }

            Timing.Remove(Cycle);

            details.Reset();

            SetStatus(CameraStatus.NotConnected);
        }

        /// <summary>
        /// Reconnects must not get called on demo cam connections as the image directory would fail
        /// to be set
        /// </summary>
        public void Reconnect() {
            
        }
        #endregion

        /// <summary>
        /// Takes an image. Allowing the cycle thread until fake delay has passed and then switch the 
        /// status to standby
        /// </summary>
        /// <param name="exposureParams">The exposure params to take the image from</param>
        public void TakeImage(IExposureParams exposureParams) {
            if (isWaitingForImage) {
                return;
            }//can not take an image while already imaging.
            //get the exposure time
            exposureTime = exposureParams.ExposureTime;
            //do the timings
            isWaitingForImage = true;
            imageStartTime = DateTime.Now;

            SetStatus(CameraStatus.TakingImage);
        }

        /// <summary>
        /// Cancels the currently taking image
        /// </summary>
        public void CancelImage() {
            SetStatus(CameraStatus.Standby);
            isWaitingForImage = false;
        }

        /// <summary>
        /// Sets the image directory
        /// </summary>
        /// <param name="dir">The directory to set</param>
        public void SetImageDirectory(string dir) {
            imageDirectory.Path.Value = dir;
            AssertConnected();
        }

        private void OnManualFileChange(object sender, EventArgs e) {
            if (!IsOn) { return; }
            if (!IsConnected.Value) { return; }

            string file;
            if (!pathManager.TryGetCurrentFitFile(out file)) { return; }

            App.Start(IxsalinImagePerformanceSections.Transmission);

            //create the image
            IRawImage image = GenerateRawImage(file);
            if (image != null) {
                FireImageGenerated(image);
            }
            App.Stop(IxsalinImagePerformanceSections.Transmission);
            App.FireUpdated();
        }

        private void AssertConnected() {
            if (imageDirectory.IsValid.Value) {
                Connect();
            }
            else {
                Disconnect();
            }
        }

        /// <summary>
        /// Gets or sets whether the camera is turned on or not
        /// </summary>
        public bool IsOn {
            get;
            set;
        }

        /// <summary>
        /// Sets the settings editor for the messages
        /// </summary>
        /// <param name="settingsEditor"></param>
        public void SetSettingsEditor(ISettingEditor settingsEditor) {
            this.settingsEditor = settingsEditor;
        }

        /// <summary>
        /// Returns the name of the camera
        /// </summary>
        /// <returns>The name of the camera</returns>
        public override string ToString() {
            return Name;
        }

        #region camera

        /// <summary>
        /// Gets the exposure parameters of the camera
        /// </summary>
        public IExposureParams ExposureParams {
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the camera
        /// </summary>
        public string Name {
            get { return DemoCamName; }
        }

        /// <summary>
        /// Gets the serial number of the camera
        /// </summary>
        public string SerialNumber {
            get { return DemoCamSerial; }
        }

        /// <summary>
        /// Gets the type of the camera
        /// </summary>
        public CameraType Type {
            get { return CameraType.Demo; }
        }

        /// <summary>
        /// Gets the device number of the camera.
        /// </summary>
        /// <returns>Returns -1</returns>
        public int DeviceNumber {
            get { return -1; }
        }

        /// <summary>
        /// Gets the camera details
        /// </summary>
        public ICameraDetails Details {
            get { return details; }
        }

        #endregion

        /// <summary>
        /// Gets the Ixsalin Directory for the images
        /// </summary>
        public IIxsalinDirectory ImageDirectory {
            get { return imageDirectory; }
        }

        /// <summary>
        /// Gets the current Directory
        /// </summary>
        public string CurrentDirectory { get { return pathManager.GetCurrentFolder(); } }

        /// <summary>
        /// Gets the next Directory
        /// </summary>
        public string NextDirectory { get { return pathManager.GetNextFolder(); } }

        #region propertyEditors
        /// <summary>
        /// Gets or sets whether to save raw data
        /// </summary>
        public bool SaveRawData {
            get { return saveRawData; }
            set { saveRawData = value; }
        }
        /// <summary>
        /// Gets or sets whether to change the exposure settings
        /// </summary>
        public bool SetExposureSettings {
            get { return setExposureSettings; }
            set { setExposureSettings = value; }
        }

        /// <summary>
        /// Gets or sets whether to set the stacking settings
        /// </summary>
        public bool SetStackingSettings {
            get { return setStackingSettings; }
            set { setStackingSettings = value; }
        }

        /// <summary>
        /// Gets or sets whether to ignore the exposure time
        /// </summary>
        public bool IgnoreExposureTime {
            get { return ignoreExposureTime; }
            set { ignoreExposureTime = value; }
        }

        /// <summary>
        /// Gets or sets whether the image should be binned or not
        /// </summary>
        public bool IsBinning {
            get { return isBinning; }
            set { isBinning = value; }
        }
        #endregion

        #region controls

        /// <summary>
        /// Gets the replay control of the demo camera
        /// </summary>
        public IReplayControl ReplayControl {
            get { return pathManager; }
        }

        /// <summary>
        /// Gets the cooling control
        /// </summary>
        public ICoolingControl CoolingControl { get; private set; }

        /// <summary>
        /// Gets the guider control interface if supportd, otherwise EmptyHandler
        /// </summary>
        public IGuiderControl GuiderControl { get { return GuiderControls.Empty; } }

        #endregion

        #region nested types

        class ImagePathManager : BaseSimpleUpdatable, IReplayControl
        {
            enum Mode { NotValid, File, Directory, SubSettings }

            IxsalinDirectory directory;
            Mode mode;
            int iCurrent;
            string[] values;

            public ImagePathManager(IxsalinDirectory directory) {
                this.directory = directory;
                directory.Updated += Assert;

                GoToStart = new SmartAction(DoGoToStart);
                GoBack = new SmartAction(DoGoBack);
                GoForward = new SmartAction(DoGoForward);
                Assert();
            }

            private void Assert() {
                if (!directory.IsValid.Value) {
                    mode = Mode.NotValid;
                    return;
                }
                values = directory.GetFiles("*.fit");
                if (values.Length != 0) {
                    if (System.IO.Directory.Exists(System.IO.Path.Combine(directory.Path.Value, "Settings"))) {
                        mode = Mode.SubSettings;
                    }
                    else {
                        mode = Mode.File;
                    }
                    iCurrent = 0;
                    FireUpdated();
                    return;
                }
                values = directory.GetDirectories();
                if (values.Length != 0) {
                    mode = Mode.Directory;
                    iCurrent = 0;
                    FireUpdated();
                    return;
                }
                mode = Mode.NotValid;
                FireUpdated();
                FireGoneBackwards();
            }

            public event EventHandler GoneBackwards;
            private void FireGoneBackwards() {
                Tools.FireHandler(GoneBackwards, this);
            }
            public event EventHandler ManualFileChange;
            private void FireManualFileChange() {
                Tools.FireHandler(ManualFileChange, this);
            }

            public void DoGoToStart() {
                iCurrent = 0;
                FireUpdated();
            }
            public void DoGoBack() {
                iCurrent--;
                if (iCurrent < 0) {
                    iCurrent = 0;
                }
                FireUpdated();
                FireGoneBackwards();
                FireManualFileChange();
            }
            public void DoGoForward() {
                DoGoForward(true);
            }
            private void DoGoForward(bool isManual) {
                iCurrent ++;
                if (iCurrent >= values.Length) {
                    iCurrent = values.Length - 1;
                }
                FireUpdated();
                if (isManual) {
                    FireManualFileChange();
                }
            }

            public void SetCurrentFile(int currentFile) {
                iCurrent = currentFile;
                if (iCurrent < 0) { iCurrent = 0; }
                int max = NmrFiles;
                if (iCurrent >= max) { iCurrent = max - 1; }

                FireUpdated();
                FireManualFileChange();
            }

            public bool TryGetNextFitFile(out string file) {
                if (mode == Mode.NotValid) {
                    file = string.Empty;
                    return false;
                }

                DoGoForward(false);
                return TryGetCurrentFitFile(out file);
            }
            public bool TryGetCurrentFitFile(out string file) {
                switch (mode) {
                    case Mode.File:
                    case Mode.SubSettings:
                        file = values[iCurrent];
                        return true;

                    case Mode.Directory:
                        //return the first file it finds! or move forward!
                        string[] subFiles = System.IO.Directory.GetFiles(values[iCurrent], "*.fit");
                        if (subFiles.Length != 0) {
                            file = subFiles[0];
                            return true;
                        }
                        break;
                }

                if (IsAtEnd) {
                    file = string.Empty;
                    return false;
                }
                else {
                    return TryGetNextFitFile(out file);
                }
            }

            /// <summary>
            /// Gets the current folder
            /// </summary>
            /// <returns>Returns the current folder</returns>
            public string GetCurrentFolder() {
                switch (mode) {
                    case Mode.File:
                    case Mode.SubSettings:
                        return System.IO.Path.GetDirectoryName(values[iCurrent]);

                    case Mode.Directory:
                        return values[iCurrent];

                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// Gets the next folder
            /// </summary>
            /// <returns>Returns the next folder</returns>
            public string GetNextFolder() {
                switch (mode) {
                    case Mode.File:
                    case Mode.SubSettings:
                        return System.IO.Path.GetDirectoryName(values[(iCurrent + 1) % values.Length]);

                    case Mode.Directory:
                        int index = (iCurrent + 1) % values.Length;
                        return values[index];

                    default:
                        return string.Empty;
                }
            }

            public string GetNextSettingsFile() {
                switch (mode) {
                    case Mode.Directory:
                        return System.IO.Path.Combine(GetNextFolder(), "Settings.txt");

                    case Mode.SubSettings:
                        int index = iCurrent + 1;
                        if (index >= values.Length) {
                            return string.Empty;
                        }
                        string[] settingsNumber = System.IO.Path.GetFileNameWithoutExtension(values[index]).Split(' ');
                        if (settingsNumber.Length < 2) { return string.Empty; }
                        return System.IO.Path.Combine(
                            directory.Path.Value, "Settings",
                            string.Format("Settings {0}.txt", settingsNumber[1])
                        );

                    default:
                        return string.Empty;
                }
            }

            public int NmrFiles {
                get {
                    if (this.values != null) {
                        return this.values.Length;
                    }
                    return 0;
                }
            }
            public int CurrentFile {
                get { return iCurrent + 1; }
            }

            public bool IsAtEnd {
                get { return CurrentFile >= values.Length; }
            }
            public IIxsalinDirectory ReplayDir { get { return directory; } }
            public ISmartHandler<bool> CanChangeImage { get { return SmartHandler.AlwaysTrue; } }

            #region actions

            public ISmartAction GoToStart { get; private set; }
            public ISmartAction GoBack { get; private set; }
            public ISmartAction GoForward { get; private set; }

            #endregion
        }
        #endregion
    }
}
