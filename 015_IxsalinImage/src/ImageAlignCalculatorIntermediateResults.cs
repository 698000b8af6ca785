namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Interface that returns intermediate results.
    /// </summary>
    public class ImageAlignCalculatorIntermediateResults : IImageAlignCalculatorIntermediateResults
    {
        private static ImageAlignCalculatorIntermediateResults empty = new ImageAlignCalculatorIntermediateResults(
                    ImageAlignCalculatorIntermediateImageResults.Empty, 
                    ImageAlignCalculatorIntermediateImageResults.Empty,
                    SimpleArray<IStarPair>.Empty, 
                    ImageAlignParameters.Empty);

        /// <summary>
        /// Gets an empty instance of <see cref="IImageAlignCalculatorIntermediateResults"/>
        /// </summary>
        public static IImageAlignCalculatorIntermediateResults Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAlignCalculatorIntermediateResults"/> class.
        /// </summary>
        /// <param name="image1">The image1.</param>
        /// <param name="image2">The image2.</param>
        /// <param name="pairs">The pairs.</param>
        /// <param name="alignParams">The align params.</param>
        public ImageAlignCalculatorIntermediateResults(IImageAlignCalculatorIntermediateImageResults image1, IImageAlignCalculatorIntermediateImageResults image2, IArray<IStarPair> pairs, IImageAlignParameters alignParams)
        {
            this.Image1 = image1;
            this.Image2 = image2;
            this.Pairs = pairs;
            this.AlignParams = alignParams;
        }

        /// <summary>
        /// Gets or sets the image1.
        /// </summary>
        public IImageAlignCalculatorIntermediateImageResults Image1 { get; set; }

        /// <summary>
        /// Gets or sets the image2.
        /// </summary>
        public IImageAlignCalculatorIntermediateImageResults Image2 { get; set; }

        /// <summary>
        /// Gets or sets the pairs.
        /// </summary>
        public IArray<IStarPair> Pairs { get; set; }

        /// <summary>
        /// Gets or sets the align params.
        /// </summary>
        public IImageAlignParameters AlignParams { get; set; }
    }
}
