/*
 * Filters a mono image through one lookup table built from the pixel-stretch settings. The output
 * goes either into a pixel list or into one byte per output pixel, and gap picks every gap'th
 * pixel. The table is rebuilt on every call.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImageFilterMono : IImageFilterMono
    {
        private LookupTableStandard lookupTable;


        #region Constructors

        /// <summary>
        /// Creates a new ImageFilterMono
        /// </summary>
        public ImageFilterMono()
        {
            this.lookupTable = new LookupTableStandard();
        }

        public void FilterImage(IMonoImage toFilter, IPixelListEditor result, IImageFilterDetails filterDetails, int gap = 1)
        {
            // Only the stretch settings apply to mono images; colour balance and saturation are
            // not used here.
            this.lookupTable.Set(filterDetails.PixelStretcher, false);
            this.lookupTable.Apply(toFilter.Pixels, result, gap);
        }

        public void FilterImage(IMonoImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1)
        {
            this.lookupTable.Set(filterDetails.PixelStretcher, false);
            this.lookupTable.Apply(toFilter.Pixels, result, gap);
        }

        #endregion
    }
}
