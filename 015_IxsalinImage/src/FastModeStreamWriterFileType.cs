namespace Ixsalin.Image
{
    /// <summary>
    /// The file type written in fast mode.
    /// </summary>
    public enum FastModeStreamWriterFileType
    {
        TIFF = 0,
        FIT = 1,
        SER = 2,
    }
}
