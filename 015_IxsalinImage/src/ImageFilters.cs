/*
 * Holds the live, editable filter objects the user adjusts: pixel stretcher, colour balance,
 * saturation and display info. The colour balance is given the stream of the latest pre-filtered
 * images.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImageFilters : IImageFiltersEditor, IImageFilters
    {
        private PixelStretcher pixelStretcher;
        #region Constructors

        /// <summary>
        /// Creates a new ImageFilters
        /// </summary>
        public ImageFilters(ISmartFireAndForget<IPreFilteredImage> latestImage)
        {
            this.pixelStretcher = new PixelStretcher();
            this.ColourBalance = new ColourBalance(latestImage);
            this.Saturation = new SaturationFilter();
            this.DisplayInfo = new ImageFilterDisplayInfo();
        }

        #endregion

        #region IImageFiltersEditor Members

        public IPixelStretcherEditor PixelStretcher { get { return this.pixelStretcher; } }

        /// <summary>
        /// Explicit implementation, so callers through the read-only interface get the same
        /// stretcher instance typed as IPixelStretcher.
        /// </summary>
        IPixelStretcher IImageFilters.PixelStretcher { get { return this.pixelStretcher; } }

        public IColourBalance ColourBalance { get; private set; }

        public ISaturationFilter Saturation { get; private set; }

        public IImageFilterDisplayInfo DisplayInfo { get; private set; }
        #endregion

    }
}
