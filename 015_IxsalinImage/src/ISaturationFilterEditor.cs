namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Saturation and Brightness here are plain ints with no range checks.
    /// </summary>
    public interface ISaturationFilterEditor : ISaturationFilter, ISaturationFilterDetails, IUpdatable
    {
        /// <summary>
        /// Gets/Sets the saturation value
        /// </summary>
        int Saturation { get; set; }

        /// <summary>
        /// gets or sets the brigtness adjustment
        /// </summary>
        int Brightness { get; set; }
    }
}
