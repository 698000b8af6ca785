namespace Ixsalin.Image
{
    /// <summary>
    /// The writing mode in fast mode.
    /// </summary>
    public enum FastModeStreamWriterMode
    {
        WriteDirectly = 0,
        WriteToBIN = 1,
        WriteToRAM = 2,
    }
}
