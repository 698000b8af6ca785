/*
 * Overlapped-exposure settings: read-only capability flags, a settable OverlappedExposureMode, two
 * integer ranges and a read-only double Gap. The mode is the only member that can be set directly.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IOverlappedExposureControl
    {
        ISmartHandler<bool> HasOverlappedExposure { get; }
        ISmartHandler<bool> HasShortMode { get; }

        ISetableSmartHandler<OverlappedExposureMode> Mode { get; }
        ISmartRangeInt MS { get; }
        ISmartRangeInt Lines { get; }
        ISmartHandler<double> Gap { get; }
    }
}
