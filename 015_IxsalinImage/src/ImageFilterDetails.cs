/*
 * Holds a snapshot of all filter settings (pixel stretch, colour balance, saturation and display
 * info) as detail objects kept apart from the live filter editors. It can be built empty, built
 * from the live filters, or refreshed in place with either SetFrom overload. SetFrom writes into
 * the existing inner objects, so references already taken from the properties see the new values.
 */
namespace Ixsalin.Image
{
    public class ImageFilterDetails : IImageFilterDetails
    {

        private PixelStretcherInfo pixelStretcher;
        private ColourBalanceDetails colourBalance;
        private SaturationFilterDetails saturation;
        private ImageFilterDisplayInfo displayInfo;
        #region Constructors

        /// <summary>
        /// Creates a new ImageFilterDetails
        /// </summary>
        public ImageFilterDetails()
        {
            this.pixelStretcher = new PixelStretcherInfo();
            this.colourBalance = new ColourBalanceDetails();
            this.saturation = new SaturationFilterDetails();
            this.displayInfo = new ImageFilterDisplayInfo();
        }

        /// <summary>
        /// Creates a new ImageFilterDetails
        /// </summary>
        public ImageFilterDetails(IImageFilters filters)
        {
            this.pixelStretcher = new PixelStretcherInfo(filters.PixelStretcher);
            this.colourBalance = new ColourBalanceDetails(filters.ColourBalance);
            this.saturation = new SaturationFilterDetails(filters.Saturation);
            this.displayInfo = new ImageFilterDisplayInfo(filters.DisplayInfo);
        }

        #endregion

        public void SetFrom(IImageFilterDetails details)
        {
            this.pixelStretcher.SetFrom(details.PixelStretcher);
            this.colourBalance.SetFrom(details.ColourBalance);
            this.saturation.SetFrom(details.Saturation);
            this.displayInfo.SetFrom(details.DisplayInfo);
        }

        /// <summary>
        /// Same refresh as the overload above but read from the editor interface, so a snapshot can
        /// follow the live editor without new objects.
        /// </summary>
        public void SetFrom(IImageFiltersEditor editor)
        {
            this.pixelStretcher.SetFrom(editor.PixelStretcher);
            this.colourBalance.SetFrom(editor.ColourBalance);
            this.saturation.SetFrom(editor.Saturation);
            this.displayInfo.SetFrom(editor.DisplayInfo);
        }

        #region IImageFilterDetails Members

        public IPixelStretcherInfo PixelStretcher { get { return this.pixelStretcher; } }

        public IColourBalanceDetails ColourBalance { get { return this.colourBalance; } }

        public ISaturationFilterDetails Saturation { get { return this.saturation; } }

        public IImageFilterDisplayInfo DisplayInfo { get { return this.displayInfo; } }
        #endregion
    }
}
