/*
 * Finds hot pixels in a width-by-height pixel list and returns detailed results.
 */
namespace Ixsalin.Image
{
    public interface IPermanentHotPixelDetector
    {
        IPermanentHotPixelCalcDetailedResults FindHotPixels(int serialNumber, IPixelList pixels, int width, int height);
    }
}
