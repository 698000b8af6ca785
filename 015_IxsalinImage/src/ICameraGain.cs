/*
 * Keeps separate gain and offset ranges for normal and preview exposures, beside a flag saying
 * whether the camera has gain control.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraGain
    {
        ISmartHandler<bool> HasGainControl { get; }

        ISmartRangeInt Gain { get; }
        ISmartRangeInt PreviewGain { get; }
        ISmartRangeInt Offset { get; }
        ISmartRangeInt PreviewOffset { get; }
    }
}
