namespace Ixsalin.Image
{
    /// <summary>
    /// Editor for colour balance
    /// </summary>
    public interface IColourBalanceEditor : IColourBalance, IColourBalanceDetails
    {
        /// <summary>
        /// Sets the colour image used for the balance
        /// </summary>
        void SetImage(IImage colourImage);

        /// <summary>
        /// Allows it to use original CB weightings if variable exposure image comes into play
        /// </summary>
        bool UseOriginalCB { get; set; }

        /// <summary>
        /// The colour balance type
        /// </summary>
        AutoColourBalanceCalculatorType ColourBalanceType { get; set; }
    }
}
