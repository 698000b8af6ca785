/*
 * Bundles an image with what was measured from it: its FWHM, the raw stars found, and the
 * intermediate results of quality evaluation and alignment. Every value is set once in the
 * constructor.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImagePlus : IImagePlus
    {
        #region Constructors

        /// <summary>
        /// Creates a new ImagePlus
        /// </summary>
        public ImagePlus(IImage image, double fwhm, IArray<IImageStar> rawStars, IImageQualityEvaluatorIntermediateResults qualityResults, IImageAlignCalculatorIntermediateResults alignResults)
        {
            this.Image = image;
            this.FWHM = fwhm;
            this.RawStars = rawStars;
            this.QualityResults = qualityResults;
            this.AlignResults = alignResults;
        }

        #endregion

        #region IImagePlus Members

        public IImage Image { get; private set; }

        public double FWHM { get; private set; }

        public IArray<IImageStar> RawStars { get; private set; }

        public IImageQualityEvaluatorIntermediateResults QualityResults { get; private set; }

        public IImageAlignCalculatorIntermediateResults AlignResults { get; private set; }

        /// <summary>
        /// Only the image is cloned; the star array and both result objects are the same references
        /// in the copy.
        /// </summary>
        public IImagePlus Clone()
        {
            return new ImagePlus(this.Image.Clone(), this.FWHM, this.RawStars, this.QualityResults, this.AlignResults);
        }
        #endregion
    }
}
