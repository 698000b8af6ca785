namespace Ixsalin.Image
{
    /// <summary>
    /// The size limit in fast mode.
    /// </summary>
    public enum FastModeSizeLimit
    {
        OneGB = 0,
        TwoGB = 1,
        FourGB = 2,
    }
}
