/*
 * Stretch settings: black, white and gray integer ranges, and an auto-range switch with its
 * calculator type and NmrSD. It also has a bound-to-range flag and ValuesUpdated, which passes an
 * IPixelStretcherInfo carrying the three levels.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelStretcher
    {
        ISmartRangeInt Black { get; }
        ISmartRangeInt White { get; }
        ISmartRangeInt Gray { get; }
        ISetableSmartHandler<bool> AutoRange { get; }
        ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; }
        ISmartRangeDouble NmrSD { get; }

        ISetableSmartHandler<bool> BoundToRange { get; }

        ISmartFunction<IPixelStretcherInfo> ValuesUpdated { get; }
    }
}
