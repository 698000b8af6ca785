/*
 * Gathers the settings of the app, the main and guide imagers and the window view models into one
 * object that is read from and written to an XML file under dataDir/Settings. The constructor
 * collects the references and then calls Load, which fills this object from the file and shows or
 * hides each window from the saved flags. If the read fails, only the camera window is made
 * visible. At shutdown, Save takes a fresh snapshot of every window's toggle before writing, so
 * the file records what was on screen at exit.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Core.VM;

namespace Dusk.Core.Model
{
    public class DuskSettings : BaseListener
    {
        /// <summary>
        /// Full path to duskSettings.txt, built once in the constructor and used by both Load and
        /// Save.
        /// </summary>
        private string saveFile;
        /// <summary>
        /// Window view models kept so Load can set their visibility and Save can read their
        /// toggles.
        /// </summary>
        private AboutWindowVM about;
        private AdvancedWindowVM advanced;
        private CameraWindowVM camera;
        private DisplayWindowVM display;
        private DisplayWindowVM guideDisplay;
        private GuideVM guide;
        private SaveWindowVM save;

        /// <summary>
        /// All values that should be saved on App exit
        /// </summary>
        /// <param name="dataDir"></param>
        /// <param name="app"></param>
        /// <param name="guide"></param>
        /// <param name="about"></param>
        /// <param name="advanced"></param>
        /// <param name="camera"></param>
        /// <param name="display"></param>
        /// <param name="save"></param>
        public DuskSettings(string dataDir, DuskApp app, AboutWindowVM about, AdvancedWindowVM advanced, CameraWindowVM camera, DisplayWindowVM display, GuideVM guide, SaveWindowVM save, DisplayWindowVM guideDisplay)
        {
            // For a dataDir of D this gives D, then Settings, then duskSettings.txt, joined with
            // the platform separator.
            this.saveFile = System.IO.Path.Combine(dataDir, "Settings", "duskSettings.txt");

            this.about = about;
            this.advanced = advanced;
            this.camera = camera;
            this.display = display;
            this.guideDisplay = guideDisplay;
            this.guide = guide;
            this.save = save;

            // Everything below is taken from the app's EquipmentManager and settings, so the app
            // must be fully built before this object.
            var mainImager = app.EquipmentManager.MainImager;
            var guideImager = app.EquipmentManager.GuideImager;

            this.ImageSettings = mainImager.ImageSettings;
            this.AdvancedSettings = app.AdvancedSettings;
            this.ImageControlSettings = mainImager.ImageControlSettings;
            this.GuideImageControlSettings = guideImager.ImageControlSettings;
            this.ExposureSettings = mainImager.ExposureSettings;
            this.GuideExposureSettings = guideImager.ExposureSettings;
            this.MainAutoFocuser = mainImager.AutoFocuser;
            this.GuideAutoFocuser = guideImager.AutoFocuser;
            this.SaveSettings = app.ImageSaver;
            this.HistSettings = app.HistSettings;
            this.GuideHistSettings = app.GuideHistSettings;

            // Set before Load so the property is never null when Load reads it; the values are
            // each window's ShowHideToggle state at this moment.
            this.DuskWindowVisibilitySettings = new DuskWindowVisibilitySettings(about, advanced, camera, display, guide, save, guideDisplay);

            // Runs last, after every property the file may fill and every window Load may show has
            // been assigned.
            this.Load();
        }

        /// <summary>
        /// Load existing settings
        /// </summary>
        private void Load()
        {
            // When ReadFromXML returns false, the saved flags are skipped and only the camera
            // window is set visible; the other windows keep their current state.
            if (!XMLHelper.ReadFromXML<DuskSettings>(this.saveFile, this))
            {
                this.camera.SetIsVisible(true);
                return;
            }

            // Each window follows its saved flag, e.g. a saved Advanced value of false hides the
            // Advanced window.
            this.about.SetIsVisible(this.DuskWindowVisibilitySettings.About.Value);
            this.advanced.SetIsVisible(this.DuskWindowVisibilitySettings.Advanced.Value);
            this.camera.SetIsVisible(this.DuskWindowVisibilitySettings.Camera.Value);
            this.display.SetIsVisible(this.DuskWindowVisibilitySettings.Display.Value);
            this.guideDisplay.SetIsVisible(this.DuskWindowVisibilitySettings.GuideDisplay.Value);
            this.guide.SetIsVisible(this.DuskWindowVisibilitySettings.Guide.Value);
            this.save.SetIsVisible(this.DuskWindowVisibilitySettings.Save.Value);
        }

        /// <summary>
        /// Save all settings
        /// </summary>
        protected override void DoShutdown()
        {
            // Save is private and called only from here, so settings reach the file only at
            // shutdown.
            this.Save();
        }

        /// <summary>
        /// Save changes when we close
        /// </summary>
        private void Save()
        {
            // Rebuilt just before writing so the file holds each window's toggle state at exit
            // rather than the values loaded at start.
            this.DuskWindowVisibilitySettings = new DuskWindowVisibilitySettings(about, advanced, camera, display, guide, save, guideDisplay);
            XMLHelper.SaveToXML<DuskSettings>(this.saveFile, this);
        }

        public IImageSettingsDetails ImageSettings { get; }

        public IAdvancedSettings AdvancedSettings { get; }

        public IImageControlSettings ImageControlSettings { get; }

        public IImageControlSettings GuideImageControlSettings { get; }

        public IExposureSettings ExposureSettings { get; }

        public IExposureSettings GuideExposureSettings { get; }

        public IAutoFocusSettings MainAutoFocuser { get; }

        public IAutoFocusSettings GuideAutoFocuser { get; }

        public IImageSaver SaveSettings { get; }

        public IHistogramSettings HistSettings { get; }

        public IHistogramSettings GuideHistSettings { get; }

        /// <summary>
        /// Has a setter because Save replaces it with a fresh snapshot before each write.
        /// </summary>
        public IDuskWindowVisibilitySettings DuskWindowVisibilitySettings { get; set; }

    }

    /// <summary>
    /// Seven window flags, one per window view model, each held in a settable handler.
    /// </summary>
    public class DuskWindowVisibilitySettings : IDuskWindowVisibilitySettings
    {

        public DuskWindowVisibilitySettings()
        {
        }

        /// <summary>
        /// Reads each window's ShowHideToggle.IsOn once and wraps the bool in a new handler; no
        /// reference to the windows is kept.
        /// </summary>
        public DuskWindowVisibilitySettings(AboutWindowVM about, AdvancedWindowVM advanced, CameraWindowVM camera, DisplayWindowVM display, GuideVM guide, SaveWindowVM save, DisplayWindowVM guideDisplay)
        {
            this.About = new SmartHandler<bool>(about.ShowHideToggle.IsOn.Value);
            this.Advanced = new SmartHandler<bool>(advanced.ShowHideToggle.IsOn.Value);
            this.Camera = new SmartHandler<bool>(camera.ShowHideToggle.IsOn.Value);
            this.Display = new SmartHandler<bool>(display.ShowHideToggle.IsOn.Value);
            this.GuideDisplay = new SmartHandler<bool>(guideDisplay.ShowHideToggle.IsOn.Value);
            this.Guide = new SmartHandler<bool>(guide.ShowHideToggle.IsOn.Value);
            this.Save = new SmartHandler<bool>(save.ShowHideToggle.IsOn.Value);
        }

        public ISetableSmartHandler<bool> About { get; set; }

        public ISetableSmartHandler<bool> Advanced { get; set; }

        public ISetableSmartHandler<bool> Camera { get; set; }

        public ISetableSmartHandler<bool> Display { get; set; }

        public ISetableSmartHandler<bool> GuideDisplay { get; set; }

        public ISetableSmartHandler<bool> Guide { get; set; }

        public ISetableSmartHandler<bool> Save { get; set; }
    }
}
