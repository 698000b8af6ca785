namespace Ixsalin.Image
{
    /// <summary>
    /// Light or dark exposures for a sequence; Light is the default.
    /// </summary>
    public enum SequenceExposureMode
    {
        Light,
        Dark
    }
}
