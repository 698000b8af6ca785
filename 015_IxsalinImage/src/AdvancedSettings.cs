/*
 * Collects advanced display, histogram, stacking and camera options into one settings object and
 * saves them to AdvancedSettings.txt in the data directory. Many of its handlers are borrowed from
 * other components: the histogram, the tooltip control, colour balance, the exposure settings, the
 * stacker, the display info and the internal ImageControlSettings. Changing one of those here
 * changes its owner directly, while the remaining handlers are created locally with their
 * defaults. The zoom speed choice is turned into a zoom multiplier on the image control settings.
 * The colour binning mode is pushed to the camera whenever it changes or the camera's connection
 * status changes.
 */
using System.Collections.Generic;
using Ixsalin.Core;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class AdvancedSettings : BaseSimpleUpdatable, IAdvancedSettings
    {
        /// <summary>
        /// The constructor joins this name to the data directory to form the path of the save file.
        /// </summary>
        public const string SettingsFileTitle = "AdvancedSettings.txt";

        private IAstroImageStacker imageStacker;
        private IColourBalance colourBalance;
        private IImageFilterDisplayInfo displayInfo;

        private ImageControlSettings imageControlSettings;
        private ICamera2 activeCamera;

        /// <summary>
        /// The constructor creates imageControlSettings before ZoomSpeed is set up, because
        /// SetZoomSpeed writes to its ZoomValue. ImageQuality, XFlip, YFlip and ShowCrossHairs also
        /// read through it. Every handler exists before AddSaveFile is called.
        /// </summary>
        public AdvancedSettings(string dataDir, IAstroImageStacker imageStacker,
            IColourBalance colourBalance, IImageFilterDisplayInfo displayInfo, ICamera2 activeCamera, 
            IToolTipControl toolTipControl, IImageHistogram imageHistogram, IExposureSettings exposureSettings)
        {

            this.imageStacker = imageStacker;
            this.colourBalance = colourBalance;
            this.displayInfo = displayInfo;
            this.activeCamera = activeCamera;

            XAxisType = imageHistogram.XAxisType;
            YAxisType = imageHistogram.YAxisType;
            ShowImageQuality = new SmartHandler<bool>(false);
            ShowToolTips = toolTipControl.ShowToolTip;
            UseOrigCB = colourBalance.UseOriginalCB;

            imageControlSettings = new ImageControlSettings();

            ZoomSpeed = new SmartHandler<ZoomSpeed>(Ixsalin.Image.ZoomSpeed.Fast);
            // ZoomValue is set here so that it matches the Fast default from the start. The
            // listener on the next line reacts to later ZoomSpeed changes.
            SetZoomSpeed(Ixsalin.Image.ZoomSpeed.Fast);
            AddListen(ZoomSpeed, SetZoomSpeed, false);

            FineHistControl = new SmartHandler<bool>(false);
            LongExposure = exposureSettings.AllowLongExposure;
            ShowWinTaskbar = new SmartHandler<bool>(false);
            ShowFITSSettings = new SmartHandler<bool>(false);
            ShowUpdating = new SmartHandler<bool>(false);
            ColourBinMode = new SmartHandler<BinningMode>(BinningMode.Normal);
            ShowColourType = new SmartHandler<bool>(false);

            ResetAllSettings = new SmartAction();

            AddSaveFile(Path.Combine(dataDir, SettingsFileTitle), true);

            // Binning is reapplied both when the chosen mode changes and when the connection
            // status changes, so a camera that connects later still gets the selected mode.
            AddListen(ColourBinMode, () => activeCamera.BinningMode.SetValue(ColourBinMode.Value));
            AddListen(activeCamera.Connection.Status, () => activeCamera.BinningMode.SetValue(ColourBinMode.Value));
        }
        
        /// <summary>
        /// Writes the defaults through the same handlers the properties expose. For the borrowed
        /// handlers, such as AddQToFWHM, CalcImageMovement, AutoResetStack and UseFastDisplay, this
        /// also resets the owning component.
        /// </summary>
        public void ResetToFactorySettings()
        {
            XAxisType.Value = HistogramAxisType.Log;
            YAxisType.Value = HistogramAxisType.Log;

            ImageQuality.Value = ImageQualityType.RawPixels;
            ShowImageQuality.Value = false;
            XFlip.Value = false;
            YFlip.Value = false;

            // Stack Image
            AddQToFWHM.Value = true;

            // Display Options
            ShowToolTips.Value = true;
            CalcImageMovement.Value = true;
            AutoResetStack.Value = false;
            UseOrigCB.Value = false;
            ZoomSpeed.Value = Ixsalin.Image.ZoomSpeed.Fast;
            ShowCrossHairs.Value = CrosshairMode.None;
            FineHistControl.Value = false;
            LongExposure.Value = false;
            ShowWinTaskbar.Value = false;
            ShowFITSSettings.Value = false;
            ShowUpdating.Value = false;

            UseFastDisplay.Value = false;
            ShowColourType.Value = false;
        }

        /// <summary>
        /// Maps the speed to a zoom step: Fast gives 1.3, Medium gives 1.2 and Slow gives 1.1. For
        /// example, choosing Medium sets ZoomValue to 1.2. Any other enum value leaves ZoomValue
        /// unchanged.
        /// </summary>
        private void SetZoomSpeed(ZoomSpeed value)
        {
            switch (value)
            {
                case Ixsalin.Image.ZoomSpeed.Fast:
                    imageControlSettings.ZoomValue.Value = 1.3;
                    break;
                case Ixsalin.Image.ZoomSpeed.Medium:
                    imageControlSettings.ZoomValue.Value = 1.2;
                    break;
                case Ixsalin.Image.ZoomSpeed.Slow:
                    imageControlSettings.ZoomValue.Value = 1.1;
                    break;
            }
        }

        public ISmartAction ResetAllSettings { get; private set; }
        public ISetableSmartHandler<HistogramAxisType> XAxisType { get; private set; }
        public ISetableSmartHandler<HistogramAxisType> YAxisType { get; private set; }
        /// <summary>
        /// Properties with a getter body hold no state of their own and return the owning
        /// component's handler each time they are read.
        /// </summary>
        public ISetableSmartHandler<ImageQualityType> ImageQuality { get { return imageControlSettings.Quality; } }
        public ISetableSmartHandler<bool> ShowImageQuality { get; private set; }
        public ISetableSmartHandler<bool> XFlip { get { return imageControlSettings.XFlip; } }
        public ISetableSmartHandler<bool> YFlip { get { return imageControlSettings.YFlip; } }
        public ISetableSmartHandler<bool> AddQToFWHM { get { return this.imageStacker.AddQToFWHM; } }
        public ISetableSmartHandler<bool> ShowToolTips { get; private set; }
        public ISetableSmartHandler<bool> CalcImageMovement { get { return this.imageStacker.UseImageAligner; } }
        public ISetableSmartHandler<bool> AutoResetStack { get { return this.imageStacker.AutoResetStack; } } 
        public ISetableSmartHandler<bool> UseOrigCB { get; private set; }
        public ISetableSmartHandler<ZoomSpeed> ZoomSpeed { get; private set; }
        public ISetableSmartHandler<CrosshairMode> ShowCrossHairs { get { return this.imageControlSettings.CrosshairMode; } }
        public ISetableSmartHandler<bool> FineHistControl { get; private set; }
        public ISetableSmartHandler<bool> LongExposure { get; private set; }
        public ISetableSmartHandler<bool> ShowWinTaskbar { get; private set; }
        public ISetableSmartHandler<bool> ShowFITSSettings { get; private set; }
        public ISetableSmartHandler<bool> ShowUpdating { get; set; }
        public ISetableSmartHandler<bool> UseFastDisplay { get { return displayInfo.UseDisplayInfo; } }
        public ISetableSmartHandler<BinningMode> ColourBinMode { get; private set; }
        public ISetableSmartHandler<bool> ShowColourType { get; private set; }

        public IImageControlSettings ImageControlSettings{ get { return this.imageControlSettings; } }
    }
}
