/*
 * Exposes the PNG physical pixel density per axis and its unit.
 */
namespace Ixsalin.Image
{
    public interface IPNGpHYs : IPNGChunk
    {
        uint PixelsPerUnitX { get; }
        uint PixelsPerUnitY { get; }
        PNGpHYsUnitSpecifier UnitSpecifier { get; }
    }
}
