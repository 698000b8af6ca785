namespace ArtemisDLL.NET
{
    /// <summary>
    /// Defines the possible External Filter Wheel models
    /// </summary>
    public enum ArtemisExternalFilterWheelType
    {
        /// <summary>
        /// No Artemis External Wheel attached.
        /// </summary>
        /// <remarks>ARTEMIS_EFW_NONE</remarks>
        None = 0,

        /// <summary>
        /// External Filter Wheel version 1.
        /// </summary>
        /// <remarks>ARTEMIS_EFW1</remarks>
        EFW1 = 1,

        /// <summary>
        /// External Filter Wheel version 2.
        /// </summary>
        /// <remarks>ARTEMIS_EFW2</remarks>
        EFW2 = 2,

        /// <summary>
        /// Internal Filter Wheel for AT-4IP Pro camera.
        /// </summary>
        /// <remarks>ARTEMIS_IFW</remarks>
        IFW = 3
    }
}
