namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Interface that returns intermediate results.
    /// </summary>
    public class ImageAlignCalculatorItermediateResults : IImageAlignCalculatorItermediateResults
    {
        private static ImageAlignCalculatorItermediateResults empty = new ImageAlignCalculatorItermediateResults(
                    ImageAlignCalculatorItermediateImageResults.Empty, 
                    ImageAlignCalculatorItermediateImageResults.Empty,
                    SimpleArray<IStarPair>.Empty, 
                    ImageAlignParameters.Empty);

        /// <summary>
        /// Gets an empty instance of <see cref="IImageAlignCalculatorItermediateResults"/>
        /// </summary>
        public static IImageAlignCalculatorItermediateResults Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAlignCalculatorItermediateResults"/> class.
        /// </summary>
        /// <param name="image1">The image1.</param>
        /// <param name="image2">The image2.</param>
        /// <param name="pairs">The pairs.</param>
        /// <param name="alignParams">The align params.</param>
        public ImageAlignCalculatorItermediateResults(IImageAlignCalculatorItermediateImageResults image1, IImageAlignCalculatorItermediateImageResults image2, IArray<IStarPair> pairs, IImageAlignParameters alignParams)
        {
            this.Image1 = image1;
            this.Image2 = image2;
            this.Pairs = pairs;
            this.AlignParams = alignParams;
        }

        /// <summary>
        /// Gets or sets the image1.
        /// </summary>
        public IImageAlignCalculatorItermediateImageResults Image1 { get; set; }

        /// <summary>
        /// Gets or sets the image2.
        /// </summary>
        public IImageAlignCalculatorItermediateImageResults Image2 { get; set; }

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
