/*
 * Two-valued image verdict; Good is value 0 and the default.
 */
namespace Ixsalin.Image
{
    public enum ImageQuality
    {
        Good,
        Bad
    }
}
