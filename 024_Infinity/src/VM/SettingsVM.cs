/*
 * Builds the view model behind the settings panel. It wraps each section of the app's settings in
 * a child view model registered through AddChild, and exposes flags that tell the view which
 * sections to show. The FITS, cooler and hidden flags read settings values directly, and
 * AddFireChange links each of those values to its property. The other flags depend on the main
 * page mode: SetMode stores a new mode and AssertMode recomputes them. The constructor sets Finder
 * mode and runs AssertMode once, so the flags hold values before any SetMode call.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Infinity.Properties;
using Infinity.Model;
using Ixsalin.View;

namespace Infinity.VM {
    public class SettingsVM : VMBase {
        // setting stuff
        private IInfinitySettings settings;
        private MainPageMode mode;

        // view visibility
        private bool showCameraSettings;
        private bool showExposureSettings;
        private bool showImageSettings;
        private bool showImageStackingSettings;
        private bool showAdvancedSettings;

        /// <summary>
        /// These two are SmartHandler values rather than plain bools so the constructor can watch
        /// them with AddFireChange, like the settings values; AssertMode always sets them to
        /// opposite values.
        /// </summary>
        private SmartHandler<bool> showExpSettings;
        private SmartHandler<bool> showDemoExpSettings;
        private CameraSettingsVM cameraSettings;
        private CoolerSettingsVM coolingSettings;
        private FITSSettingsVM fitsSettings;
        private AdvancedSettingsVM advancedSettings;
        private HiddenSettingsVM hiddenSettings;

        public SettingsVM(IInfinityApp infinityApp)
            : base(null)
        {
            this.settings = infinityApp.Settings.Settings;
          
            // create
            this.cameraSettings = base.AddChild(new CameraSettingsVM(this.settings.CameraSettings));
            // Unlike the other children, this one is built on the app's active camera rather than
            // on a section of the settings object.
            this.ExposureSettings = base.AddChild(new ExposureSettingsVM(infinityApp.ActiveCamera, false, false, false, false, true, false));
            this.DemoCamExposureSettings = base.AddChild(new DemoCamExposureSettingsVM(this.settings.DemoCamExposureSettings));
            this.coolingSettings = base.AddChild(new CoolerSettingsVM(this.settings.CoolerSettings));
            this.ImageSettings = base.AddChild(new ImageSettingsVM(this.settings.ImageSettings, infinityApp.ImageFilter));
            this.ImageStacker = base.AddChild(new AstroImageStackerVM(infinityApp.ImageStacker));
            this.fitsSettings = base.AddChild(new FITSSettingsVM(this.settings.FITSSettings));
            this.advancedSettings = base.AddChild(new AdvancedSettingsVM(this.settings.AdvancedSettings));
            this.hiddenSettings = base.AddChild(new HiddenSettingsVM(this.settings.HiddenSettings));

            // Created after the children and before the AddFireChange calls that watch them, and
            // before AssertMode writes to them at the end of the constructor.
            this.showExpSettings = new SmartHandler<bool>(false);
            this.showDemoExpSettings = new SmartHandler<bool>(false);

            // watch
            base.AddFireChange(this.showExpSettings, () => this.ShowExpSettings);
            base.AddFireChange(this.showDemoExpSettings, () => this.ShowDemoExpSettings);
            base.AddFireChange(this.settings.AdvancedSettings.ShowFITSSettings, () => this.ShowFITSSettings);
            base.AddFireChange(this.settings.CoolerSettings.HasCooling, () => this.ShowCoolerSettings);
            base.AddFireChange(this.settings.HiddenSettings.ShowHiddenSettings, () => this.ShowHiddenSettings);

            // AssertMode is called directly rather than through SetMode, whose same-mode check
            // could otherwise return before any flag was computed.
            this.mode = MainPageMode.Finder;
            this.AssertMode();
        }

        public void SetMode(MainPageMode mode) {
            // Returns early on an unchanged mode, so repeated calls leave the flags and
            // ExposureSettings.IsEnabled untouched.
            if (this.mode == mode)
                return;
            this.mode = mode;
            this.AssertMode();
        }


        private void AssertMode() {
            // Example: in Replay, stacking and exposure panels are shown, but exposure is disabled
            // and its demo-camera panel replaces the regular one; in Settings mode the exposure,
            // image and stacking panels are all hidden. Camera and advanced sections are shown in
            // every mode.
            bool showContinuousControls = (this.mode == MainPageMode.Replay || this.mode == MainPageMode.Video);
            base.UpdateStruct(ref this.showCameraSettings, true, "ShowCameraSettings");

            base.UpdateStruct(ref this.showExposureSettings, this.mode != MainPageMode.Settings, "ShowExposureSettings");
            base.UpdateStruct(ref this.showImageSettings, this.mode != MainPageMode.Settings, "ShowImageSettings");
            base.UpdateStruct(ref this.showImageStackingSettings, showContinuousControls, "ShowImageStackingSettings");
            base.UpdateStruct(ref this.showAdvancedSettings, true, "ShowAdvancedSettings");

            // Replay is the only mode that disables the exposure controls and swaps in the
            // demo-camera exposure panel; every other mode shows the regular panel enabled.
            this.ExposureSettings.IsEnabled.Value = this.mode != MainPageMode.Replay;
            this.showExpSettings.Value = (this.mode != MainPageMode.Replay);
            this.showDemoExpSettings.Value = (this.mode == MainPageMode.Replay);
        }


        public bool ShowCameraSettings {
            get { return this.showCameraSettings; }
        }

        public bool ShowExposureSettings {
            get { return this.showExposureSettings; }
        }

        /// <summary>
        /// Has no backing field; the constructor's AddFireChange on HasCooling links changes of
        /// this value to this property.
        /// </summary>
        public bool ShowCoolerSettings {
            get { return this.settings.CoolerSettings.HasCooling.Value; }
        }

        public bool ShowImageSettings {
            get { return this.showImageSettings; }
        }
        public bool ShowImageStackingSettings {
            get { return this.showImageStackingSettings; }
        }

        public bool ShowFITSSettings {
            get { return this.settings.AdvancedSettings.ShowFITSSettings.Value; }
        }

        public bool ShowAdvancedSettings {
            get { return this.showAdvancedSettings; }
        }
        public bool ShowHiddenSettings {
            get { return this.settings.HiddenSettings.ShowHiddenSettings.Value; }
        }

        /// <summary>
        /// Reads the handler set by AssertMode; the constructor's AddFireChange links changes of
        /// that handler to this property.
        /// </summary>
        public bool ShowExpSettings {
            get { return this.showExpSettings.Value; }
        }

        public bool ShowDemoExpSettings {
            get { return this.showDemoExpSettings.Value; }
        }




        // settings

        public CameraSettingsVM CameraSettings {
            get { return this.cameraSettings; }
        }



        /// <summary>
        /// Assigned once in the constructor; AssertMode also writes its IsEnabled value on each
        /// mode change.
        /// </summary>
        public ExposureSettingsVM ExposureSettings {
            get;
            private set;
        }

        public DemoCamExposureSettingsVM DemoCamExposureSettings {
            get;
            private set;
        }

        public CoolerSettingsVM CoolerSettings {
            get { return this.coolingSettings; }
        }

        public ImageSettingsVM ImageSettings {
            get;
            private set;
        }

        public AstroImageStackerVM ImageStacker {
            get;
            private set;
        }

        public FITSSettingsVM FITSSettings {
            get { return this.fitsSettings; }
        }

        public AdvancedSettingsVM AdvancedSettings {
            get { return this.advancedSettings; }
        }
        public HiddenSettingsVM HiddenSettings {
            get { return this.hiddenSettings; }
        }
    }
}
