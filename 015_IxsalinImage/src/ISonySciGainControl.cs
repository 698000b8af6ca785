/*
 * Gain and offset integer ranges, with a flag that says whether gain control exists.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISonySciGainControl
    {
        ISmartHandler<bool> HasGainControl { get; }
        ISmartRangeInt Gain { get; }
        ISmartRangeInt Offset { get; }
    }
}
