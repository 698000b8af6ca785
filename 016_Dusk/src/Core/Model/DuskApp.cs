using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Control;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Top-level model: builds the equipment manager, settings, image saver and histogram controls,
    /// and releases the camera library on shutdown.
    /// </summary>
    public class DuskApp : StandardApp, IDuskApp
    {
        private IArtemisDLL dll;
        private AutoSaverBase autoSaver;	// We need this to talk to any PHD guiding 

        public DuskApp(ITimingHelper timing, IxsalinApplicationType type, IOSHelperImage osHelper, IComponentFactory componentFactory, IButtonImageManager imageManager)
            : base("Dusk", type, timing, Company.Ixsalin)
        {
            // Static defaults, so they apply to every histogram and stretcher created anywhere in
            // the process.
            Ixsalin.Image.PixelHistogram.DefaultBucketSize = 32;    // Change default histogram calculation
            // The black level default is 16 while the equipment manager and settings below are
            // built, and 0 for everything created after the reset further down.
            PixelStretcher.BlackLevelDefault = 16;

            DebugReporter.WriteMessage("Hello From Dusk");

            // The same library instance is used for the version readouts and is shut down in
            // DoShutdown.
            this.dll = Ixsalin.Core.ArtemisDLL.Direct;

            this.APIVersion = new SmartHandlerHolder<int>(this.dll.APIVersion);
            this.DLLVersion = new SmartHandlerHolder<int>(this.dll.DLLVersion);
            this.DuskVersion = new SmartHandler<string>(Tools.GetApplicationVersionDescription());

            // Added as a child, so it takes part in the app's shutdown along with the hidden
            // settings.
            this.EquipmentManager = this.AddChild<EquipmentManager>(new EquipmentManager(timing, this.DataDir, this.SettingsDir, this.AppName, this.dll, componentFactory, osHelper, base.MemoryMappedFileFactory));

            var mainImager = this.EquipmentManager.MainImager;
            var guideImager = this.EquipmentManager.GuideImager;

            this.HistSettings = new HistogramSettings();
            this.GuideHistSettings = new HistogramSettings();
            // Needs the main imager's sequencer, so it can only be built after the equipment
            // manager.
            this.AdvancedSettings = new Model.AdvancedSettings(this.EquipmentManager.Settings, mainImager.Sequencer);
            // Hidden settings share their handlers with the guide camera manager, so edits reach
            // the manager directly.
            this.HiddenSettings = this.AddChild<DuskHiddenSettings>(new DuskHiddenSettings(this.SettingsDir, this.EquipmentManager.GuideCameraManager.CameraManager));

            this.autoSaver = new AutoSaverBase();       // We need to create an AutoSaver to talk to PHD

            // From here on, new stretchers start with a black level of 0.
            PixelStretcher.BlackLevelDefault = 0;

           this.ImageSaver = new ImageSaver(this.AppName, this.DataDir, mainImager.ImageFilter, base.MemoryMappedFileFactory);

            // The controls the histogram viewers read, so the mode chosen beside a histogram reaches it.
            this.ImageHistogramControl = mainImager.ImageHistogram.ImageHistogramControl;
            this.GuideImageHistogramControl = guideImager.ImageHistogram.ImageHistogramControl;

            this.ButtonImageManager = imageManager;

            DebugReporter.WriteMessage("End of Dusk app ctor.");

        }

        protected override void DoShutdown()
        {
            // Base shutdown runs first, so the camera library is released last.
            base.DoShutdown();

            this.dll.Shutdown();
        }

        public ISmartHandler<int> APIVersion { get; private set; }

        public ISmartHandler<int> DLLVersion { get; private set; }

        public ISmartHandler<string> DuskVersion { get; private set; }

        public IEquipmentManager EquipmentManager { get; }


        public Ixsalin.Image.Control.IImageHistogramViewerControl ImageHistogramControl { get; }

        public Ixsalin.Image.Control.IImageHistogramViewerControl GuideImageHistogramControl { get; }


        public IImageSaver ImageSaver { get; }

        public IAdvancedSettings AdvancedSettings { get; }

        /// <summary>
        /// Save settings for each histogram diagram
        /// </summary>
        public IHistogramSettings HistSettings { get; }

        public IHistogramSettings GuideHistSettings { get; }

        public IDuskHiddenSettings HiddenSettings { get; }

        public IButtonImageManager ButtonImageManager { get; }

    }
}
