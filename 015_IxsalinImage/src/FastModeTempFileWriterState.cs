namespace Ixsalin.Image
{
    /// <summary>
    /// The state of the fast mode temporary file writer.
    /// </summary>
    public enum FastModeTempFileWriterState
    {
        Idle = 0,
        Streaming = 1,
        Decoding = 2,
    }
}
