/*
 * Gathers the settings for test exposures and image display. Exposure time and binning come from
 * an ExposureSettings built on the camera, and the auto-range choices come from an ImageSettings
 * built on the image filters. ShowInColour is a flag held here, and ZoomLevel is a new range
 * control built over the zoom control's level.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;


namespace SysaRex.Model
{
    public interface IColumnRepairAppSettings : ISettings
    {
        // declare
        ISmartRangeDouble ExposureSecs { get; }

        ISmartRangeInt Binning { get; }

        ISetableSmartHandler<bool> AutoRange { get; }

        ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; }

        ISetableSmartHandler<bool> ShowInColour { get; }

        IRangeValueControl ZoomLevel { get; }
    }

    public class ColumnRepairAppSettings : SettingsBase<IColumnRepairAppSettings>, IColumnRepairAppSettings
    {
        // define
        private ExposureSettings exposureSettings;
        private ImageSettings imageSetting;
        private IRangeValueControl zoomLevel;

        public ColumnRepairAppSettings(ICamera2 camera, IImageFiltersEditor imageFilters,
            IZoomLevelControl zoomLevel)
        {
            // create support
            this.exposureSettings = new ExposureSettings(camera);
            // The constructor's zoomLevel parameter is used only for its Level, and the field of
            // the same name keeps the new range control, not the parameter.
            this.imageSetting = new ImageSettings(imageFilters);

            // create handler
            this.ShowInColour = new SmartHandler<bool>(false);

            // create new control
            this.zoomLevel = CreatePowerRange(zoomLevel.Level,-10, 100, 1.3, 1);
        }

        public ISmartRangeDouble ExposureSecs
        {
            get { return exposureSettings.ExposureSecs; }
        }

        public ISmartRangeInt Binning
        {
            get { return exposureSettings.Binning; }
        }

        public ISetableSmartHandler<bool> AutoRange
        {
            get { return imageSetting.AutoRange; }
        }

        public ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType
        {
            get { return imageSetting.AutoRangeType; }
        }

        /// <summary>
        /// Unlike the other settings, this flag is held here, and the constructor starts it at
        /// false, so images show in mono until it is changed.
        /// </summary>
        public ISetableSmartHandler<bool> ShowInColour
        {
            get;
            private set;
        }

        public IRangeValueControl ZoomLevel
        { get { return zoomLevel; } }
    }
}
