/*
 * Histogram tick style: default ticks, or maximum and minimum only.
 */
namespace Ixsalin.Image
{
    public enum ImageHistogramNormalTickType
    {
        Default,
        MaxMinOnly
    }
}
