using Ixsalin.Core;
using System.IO;
using System.Reflection;

namespace Ixsalin.Image
{/// <summary>
    /// Hidden settings for <see cref="ICamera"/> and <see cref="IDemoCam"/>.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class HiddenSettings : BaseSimpleUpdatable, IHiddenSettings
    {
        private IAutoSaverEditor autoSaver;
        private ICamera2 camera;
        private IDemoCam2 demoCam;
        /// <summary>
        /// Initialises a new instance of the <see cref="HiddenSettings"/> class.
        /// </summary>
        /// <param name="settingsDir">Where the settings file is saved.</param>
        /// <param name="camera"></param>
        /// <param name="demoCam"></param>
        /// <param name="autoSaver"></param>
        public HiddenSettings(string settingsDir, ICamera2 camera, IDemoCam2 demoCam, IAutoSaverEditor autoSaver) 
        {            
            this.camera = camera;
            this.demoCam = demoCam;
            this.autoSaver = autoSaver;
            this.ShowHiddenSettings = new SmartHandler<bool>(false);
            this.ShowStats = new SmartHandler<bool>(false);
            this.ShowGoodBadStarInfo = new SmartHandler<bool>(false);
            this.ShowPixelValue = new SmartHandler<bool>(false);
            this.DemoUseExpSets.Value = true;

            AddSaveFile(Path.Combine(settingsDir, "HiddenSettings.txt"), true);
        }

        /// <summary>
        /// Resets all settings to factory defaults.
        /// </summary>
        public void ResetToFactorySettings()
        {
            this.ShowHiddenSettings.Value = false;
            this.ShowStats.Value = false;
            this.ShowGoodBadStarInfo.Value = false;
            this.ShowPixelValue.Value = false;
            this.DemoSaveRaw.ClearValue();
            this.DemoUseExpSets.ClearValue();
            this.DemoUseStackSets.ClearValue();
            this.DemoIgnoreExpTime.ClearValue();
            this.CameraColourMode.ClearValue();
        }

        #region Mono Members

        /// <summary>
        /// Show/Hide hidden settings.
        /// </summary>
        public ISetableSmartHandler<bool> ShowHiddenSettings { get; private set; }

        /// <summary>
        /// Gets whether or not stats are shown.
        /// </summary>
        public ISetableSmartHandler<bool> ShowStats { get; private set; }
        #endregion

        #region Demo Cam Members
        /// <summary>
        /// Gets the Demo Cam Fits Selected Directory.
        /// </summary>
        public IIxsalinDirectory DemoCamDir
        {
            get { return demoCam.ReplayControl.ReplayDir; }
        }

        /// <summary>
        /// Gets whether or not to save raw data to FITS file.
        /// </summary>
        public ISetableSmartHandler<bool> DemoSaveRaw
        {
            get { return this.demoCam.SaveRawData; }
        }

        /// <summary>
        /// Gets whether or not to use the original FITS exposure settings.
        /// </summary>
        public ISetableSmartHandler<bool> DemoUseExpSets
        {
            get { return this.demoCam.SetExposureSettings; }
        }

        /// <summary>
        /// Gets whether or not to use the original FITS stacking settings.
        /// </summary>
        public ISetableSmartHandler<bool> DemoUseStackSets
        {
            get { return this.demoCam.SetStackingSettings; }
        }

        /// <summary>
        /// Gets whether or not to ignore the original exposure time.
        /// </summary>
        public ISetableSmartHandler<bool> DemoIgnoreExpTime
        {
            get { return this.demoCam.IgnoreExposureTime; }
        }
        #endregion

        #region Colour Members
        public ISetableSmartHandler<bool> ShowGoodBadStarInfo { get; private set; }
        #endregion

        public ISetableSmartHandler<bool> ShowPixelValue { get; private set; }

        public ISetableSmartHandler<CameraColourMode> CameraColourMode {
            get { return camera.ColourMode; }
        }

        public ISetableSmartHandler<bool> AutoSaveRawData
        {
            get { return autoSaver.IsAutoSave; }
        }

        public IIxsalinDirectory RawDataDir
        {
            get { return autoSaver.Directory; }
        }
    }
}
