/*
 * Normal or reverse direction; Normal is value 0 and the default.
 */
namespace Ixsalin.Image
{
    public enum ImageDirection
    {
        Normal,
        Reverse
    }
}
