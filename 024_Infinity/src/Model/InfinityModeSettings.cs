/*
 * Defines the settings bundle for the Infinity mode, made of exposure, image and stacking detail
 * objects, along with presets and a factory that hand these bundles out. The factory wraps a
 * preset creator that turns a SettingsMode into a fresh details object. Normal gives defaults,
 * Finder and Video change a few values, and Live reuses Video. A single shared factory instance is
 * exposed through the static App property.
 */
using System;
using Ixsalin.Image;
using Ixsalin.Core;

namespace Infinity.Model
{
    /// <summary>
    /// Owns its three sub-objects for its whole life, since the fields are only set in the
    /// constructor. Copying only pushes values into them, so the objects returned by the properties
    /// remain the live ones.
    /// </summary>
    public class InfinityModeSettingsDetails : IInfinityModeSettingsDetails
    {
        private ExposureSettingsDetails exposureSettings;
        private ImageSettingsDetails imageSettings;
        private AstroImageStackerSettingsDetails stackingSettings;


        public InfinityModeSettingsDetails()
        {
            this.exposureSettings = new ExposureSettingsDetails();
            this.imageSettings = new ImageSettingsDetails();
            this.stackingSettings = new AstroImageStackerSettingsDetails();
        }

        /// <summary>
        /// Copy constructor. It builds defaults first through this(), so the sub-objects exist
        /// before SetFrom copies into them. A null details argument fails at its first member
        /// access.
        /// </summary>
        public InfinityModeSettingsDetails(IInfinityModeSettingsDetails details)
            : this()
        {
            this.SetFrom(details);
        }

        public void SetFrom(IInfinityModeSettingsDetails details)
        {
            this.exposureSettings.SetFrom(details.ExposureSettings);
            this.imageSettings.SetFrom(details.ImageSettings);
            this.stackingSettings.SetFrom(details.StackingSettings);
        }

        #region IInfinityModeSettingsDetails Members

        public IExposureSettingsDetails ExposureSettings { get { return exposureSettings; } }
        public IImageSettingsDetails ImageSettings { get { return imageSettings; } }
        public IAstroImageStackerSettingsDetails StackingSettings { get { return stackingSettings; } }

        #endregion
    }

    public class InfinityModeSettingsPreset : ISettingsPresetCreator<IInfinityModeSettingsDetails>
    {
        public IInfinityModeSettingsDetails CreatePreset(SettingsMode mode)
        {
            switch (mode)
            {

                case SettingsMode.Normal:
                    return CreateNormal();
                case SettingsMode.Finder:
                    return CreateFinder();
                case SettingsMode.Video:
                    return CreateVideo();
                case SettingsMode.Live:
                    // Live shares the Video preset, so both modes start from identical settings.
                    return CreateVideo();
            }

            // Reached for any SettingsMode value not handled above.
            throw new NotImplementedException(string.Format("The mode {0} has not yet been implemented", mode));
        }

        private static IInfinityModeSettingsDetails CreateNormal()
        {
            return new InfinityModeSettingsDetails();
        }

        private static IInfinityModeSettingsDetails CreateFinder()
        {
            InfinityModeSettingsDetails settings = new InfinityModeSettingsDetails();
            // The Finder preset trades quality for speed, using a 1 second exposure at binning 4
            // with automatic ranging.
            settings.ExposureSettings.ExposureSecs.Value.Value = 1;
            settings.ExposureSettings.Binning.Value.Value = 4;
            settings.ImageSettings.AutoRange.Value = true;
            settings.ImageSettings.AutoRangeType.Value = AutoRangeCalculatorType.ConvolutionTemporalLinear;

            return settings;
        }

        private static IInfinityModeSettingsDetails CreateVideo()
        {
            InfinityModeSettingsDetails settings = new InfinityModeSettingsDetails();
            // The Video preset uses 4 second unbinned exposures, stacked without end, and ranged
            // with the camera response variant.
            settings.ExposureSettings.ExposureSecs.Value.Value = 4;
            settings.ExposureSettings.Binning.Value.Value = 1;
            settings.StackingSettings.StackImage.Value = true;
            settings.StackingSettings.InfiniteStacking.Value = true;
            settings.ImageSettings.AutoRange.Value = true;
            settings.ImageSettings.AutoRangeType.Value = AutoRangeCalculatorType.ConvolutionTemporalCameraResponse;

            return settings;
        }
    }

    public class InfinityModeSettingsFactory : ISettingsFactory<IInfinityModeSettingsDetails>
    {
        private InfinityModeSettingsPreset presets;

        public static ISettingsFactory<IInfinityModeSettingsDetails> App
        {
            get { return app; }
        }

        public InfinityModeSettingsFactory()
        {
            this.presets = new InfinityModeSettingsPreset();
        }

        public IInfinityModeSettingsDetails CreateDefault()
        {
            return new InfinityModeSettingsDetails();
        }

        public IInfinityModeSettingsDetails CreatePreset(SettingsMode mode)
        {
            return this.presets.CreatePreset(mode);
        }

        /// <summary>
        /// Initialised when the class is first used, so App never returns null.
        /// </summary>
        private static InfinityModeSettingsFactory app = new InfinityModeSettingsFactory();
    }
}
