namespace Ixsalin.Image
{
    /// <summary>
    /// The type of focus measurement.
    /// </summary>
    public enum AutoFocusType
    {
        None = 0,
        Auto = 1,
        Manual = 2,
    }
}
