/*
 * Histogram mouse handling: default behaviour, or left-button adjustment only.
 */
namespace Ixsalin.Image
{
    public enum ImageHistogramMouseButtonMode
    {
        Default,
        LeftAdjustOnly
    }
}
