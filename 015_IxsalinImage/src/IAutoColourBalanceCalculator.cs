namespace Ixsalin.Image
{
    /// <summary>
    /// Represents an automatic colour balance calculator.
    /// </summary>
    public interface IAutoColourBalanceCalculator : IColourBalanceDetails
    {
        /// <summary>
        /// Sets the image.
        /// </summary>
        /// <param name="image">The image</param>
        void SetFrom(IColourImage image);
    }
}
