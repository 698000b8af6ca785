/*
 * Bundles an image, the filter settings to apply to it and whether that image is new, as the input
 * for one filtering pass.
 */
namespace Ixsalin.Image
{
    public class FilterInfo : IFilterInfo
    {
        #region Constructors

        /// <summary>
        /// Creates a new FilterInfo
        /// </summary>
        public FilterInfo(IImage image, IImageFilterDetails details, bool isNewImage)
        {
            // The image may be null; the performer then returns an empty result flagged as new.
            this.Image = image;
            this.FilterDetails = details;
            this.IsNewImage = isNewImage;
        }

        #endregion

        #region IFilterInfo Members

        public IImage Image { get; private set; }

        public IImageFilterDetails FilterDetails { get; private set; }

        public bool IsNewImage { get; private set; }

        #endregion
    }
}
