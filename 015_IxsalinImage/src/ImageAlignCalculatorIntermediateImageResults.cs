namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Interface that returns intermediate image results.
    /// </summary>
    public class ImageAlignCalculatorIntermediateImageResults : IImageAlignCalculatorIntermediateImageResults
    {
        private static ImageAlignCalculatorIntermediateImageResults empty = new ImageAlignCalculatorIntermediateImageResults(SimpleArray<IImageStar>.Empty, SimpleArray<IHotPixel>.Empty, SimpleArray<IImageStar>.Empty);

        /// <summary>
        /// Gets an empty image results object.
        /// </summary>
        public static IImageAlignCalculatorIntermediateImageResults Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAlignCalculatorIntermediateImageResults"/> class.
        /// </summary>
        /// <param name="rawStars">The raw stars.</param>
        /// <param name="hotPixels">The hot pixels.</param>
        /// <param name="usefulStars">The useful stars.</param>
        public ImageAlignCalculatorIntermediateImageResults(IArray<IImageStar> rawStars, IArray<IHotPixel> hotPixels, IArray<IImageStar> usefulStars)
        {
            this.RawStars = rawStars;
            this.HotPixels = hotPixels;
            this.UsefulStars = usefulStars;
        }

        /// <summary>
        /// Gets or sets the raw stars.
        /// </summary>
        public IArray<IImageStar> RawStars { get; set; }

        /// <summary>
        /// Gets or sets the hot pixels.
        /// </summary>
        public IArray<IHotPixel> HotPixels { get; set; }

        /// <summary>
        /// Gets or sets the useful stars.
        /// </summary>
        public IArray<IImageStar> UsefulStars { get; set; }

        /// <summary>
        /// Gets or sets the convex hull.
        /// </summary>
        public IConvexHull ConvexHull { get; set; }
    }
}
