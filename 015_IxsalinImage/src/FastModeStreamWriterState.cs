namespace Ixsalin.Image
{
    /// <summary>
    /// The state of the fast mode stream writer.
    /// </summary>
    public enum FastModeStreamWriterState
    {
        Idle = 0,
        Processing = 1,
        Imaging = 2,
    }
}
