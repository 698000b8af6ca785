/*
 * Exposes the rendering intent carried by a PNG sRGB chunk.
 */
namespace Ixsalin.Image
{
    public interface IPNGsRGB : IPNGChunk
    {
        PNGsRGBRenderingIntent RenderingIntent { get; }
    }
}
