namespace ArtemisDLL.NET
{
    /// <summary>
    /// Artemis camera family
    /// </summary>
    public enum ArtemisCameraFamily
    {
        /// <summary>
        /// Unknown
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_UNKNOWN</remarks>
        CAMERA_FAMILY_UNKNOWN = 0,

        /// <summary>
        /// “Space Saver” family.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_HORIZON</remarks>
        CAMERA_FAMILY_HORIZON = 1,

        /// <summary>
        /// ACIS II family.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_ACIS</remarks>
        CAMERA_FAMILY_ACIS = 2,

        /// <summary>
        /// APX family, including C and L models.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_APX</remarks>
        CAMERA_FAMILY_APX = 3,

        /// <summary>
        /// Trius EX family, including CE, L and SC models.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_TE</remarks>
        CAMERA_FAMILY_TE = 4,

        /// <summary>
        /// IC24 cameras.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_IC24</remarks>
        CAMERA_FAMILY_IC24 = 5,

        /// <summary>
        /// Sony Special Chip Camera.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_SONY_SCI</remarks>
        CAMERA_FAMILY_SONY_SCI = 6,

        /// <summary>
        /// Titan GP family.
        /// </summary>
        /// <remarks>ARTEMIS_CAMERA_FAMILY_GP</remarks>
        CAMERA_FAMILY_GP = 7,

        /// <summary>
        /// HX family.
        /// </summary>
        HX = 8,

        /// <summary>
        /// MX family.
        /// </summary>
        MX = 9
    }
}
