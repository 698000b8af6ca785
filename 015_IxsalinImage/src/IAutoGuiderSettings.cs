/*
 * Exposes auto-guider settings as read-only handles: ranged exposure, binning, pulse lengths,
 * minimum pixel move, correction percent and dither range, plus settable meridian-flip and dither
 * switches.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IAutoGuiderSettings
    {
        ISmartRangeTimeSpan ExposureTime { get; }
        ISmartRangeInt Binning { get; }
        ISmartRangeInt CalibrationPulseMS { get; }
        ISmartRangeInt ManualPulseMS { get; }
        ISmartRangeInt MinPixelMove { get; }
        ISmartRangeInt CorrectPercent { get; }
        ISetableSmartHandler<AutoGuiderMeridianFlipType> MeridianFlipType { get; }
        ISetableSmartHandler<bool> MeridianFlip { get; }
        ISetableSmartHandler<bool> Dither { get; }
        ISmartRangeDouble DitherRange { get; }
    }
}
