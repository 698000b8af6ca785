/*
 * Exposes the PNG header fields: image dimensions and five single-byte format codes.
 */
namespace Ixsalin.Image
{
    public interface IPNGIHDR : IPNGChunk
    {
        int Width { get; }
        int Height { get; }

        byte BitDepth { get; }
        byte ColourType { get; }
        byte CompressionMethod { get; }
        byte FilterMethod { get; }
        byte InterlaceMethod { get; }
    }
}
