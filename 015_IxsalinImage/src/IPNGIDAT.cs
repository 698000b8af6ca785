namespace Ixsalin.Image
{
    /// <summary>
    /// The IDAT (image data) chunk of a PNG file.
    /// </summary>
    public interface IPNGIDAT : IPNGChunk
    {
    }
}
