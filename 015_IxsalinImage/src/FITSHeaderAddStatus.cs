namespace Ixsalin.Image
{
    /// <summary>
    /// The result of adding a FITS header.
    /// </summary>
    public enum FITSHeaderAddStatus
    {
        Added = 0,
        Error = 1,
        End = 2,
    }
}
