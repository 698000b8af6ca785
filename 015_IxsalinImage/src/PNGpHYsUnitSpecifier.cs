/*
 * Unit codes of a pHYs chunk, stored as its single unit byte.
 */
namespace Ixsalin.Image
{
    public enum PNGpHYsUnitSpecifier
    {
        Unknown = 0,
        Meter = 1
    }
}
