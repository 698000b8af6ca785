namespace Ixsalin.Image
{
    /// <summary>
    /// Static class providing image align calculators.
    /// </summary>
    public static class ImageAlignCalculator
    {
        private static ImageAlignCalculatorNoMovement noMovement = new ImageAlignCalculatorNoMovement();

        /// <summary>
        /// Gets a calculator that signals to the caller that there has been no movement.
        /// </summary>
        /// <value>The no movement.</value>
        public static IImageAlignCalculator NoMovement
        {
            get
            {
                return noMovement;
            }
        }
    }
}
