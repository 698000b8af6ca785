namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Calculator that implements <see cref="IImageAlignCalculator"/> and essentially does nothing.
    /// </summary>
    public class ImageAlignCalculatorNoMovement : IImageAlignCalculator
    {
        /// <summary>
        /// The state has been reset
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Calculates the movement between two images
        /// </summary>
        /// <param name="one">one.</param>
        /// <param name="two">two.</param>
        /// <param name="param">The param.</param>
        /// <param name="results">The results.</param>
        /// <param name="oneStars">The one stars.</param>
        /// <param name="twoStars">The two stars.</param>
        /// <returns><c>true</c> if succeeded, <c>false</c> otherwise.</returns>
        public bool Calculate(IImage one, IImage two, out IImageAlignParameters param, out IImageAlignCalculatorIntermediateResults results, IArray<IImageStar> oneStars = null, IArray<IImageStar> twoStars = null)
        {
            param = new ImageAlignParameters(Angle.Zero, Point2D.Zero, DPoint2D.Zero, 1.0);
            results = ImageAlignCalculatorIntermediateResults.Empty;
            return true;
        }
    }
}
