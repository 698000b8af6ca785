/*
 * Extends the error-only result with a serial number, a histogram and two arrays of per-pixel
 * hot-pixel details.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPermanentHotPixelCalcDetailedResults : IPermanentHotPixelResults
    {
        int SerialNumber { get; }

        IHistogram Histogram { get; }

        IArray<IPermanentHotPixelInfo> HotPixels { get; }

        IArray<IPermanentHotPixelInfo> IndividualHotPixels { get; }
    }
}
