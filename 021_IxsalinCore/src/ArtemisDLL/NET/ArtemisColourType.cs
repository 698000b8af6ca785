namespace ArtemisDLL.NET
{
    /// <summary>
    /// Artemis colour type
    /// </summary>
    public enum ArtemisColourType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        /// <remarks>ARTEMIS_COLOUR_UNKOWN</remarks>
        ARTEMIS_COLOUR_UNKNOWN = 0,

        /// <summary>
        /// Monochrome sensor
        /// </summary>
        /// <remarks>ARTEMIS_COLOUR_NONE</remarks>
        ARTEMIS_COLOUR_NONE = 1,

        /// <summary>
        /// Colour sensor with RGB Bayer colour mask.
        /// </summary>
        /// <remarks>ARTEMIS_COLOUR_RGGB</remarks>
        ARTEMIS_COLOUR_RGGB = 2
    }
}
