/*
 * Mock guide camera settings: two pixel-per-second rates, an angle, NSBacklashMS and WEBacklashMS
 * ranges, and a settable image file name.
 */
using Ixsalin.Core;

namespace Ixsalin.Image.Mock
{
    public interface IGuideCameraMockSettings
    {
        ISmartRangeDouble PixelsPerSecond { get; }
        ISmartRangeInt Angle { get; }

        ISmartRangeDouble PulsePixelsPerSecond { get; }
        ISmartRangeInt NSBacklashMS { get; }
        ISmartRangeInt WEBacklashMS { get; }

        ISetableSmartHandler<string> ImageFile { get; }
    }
}
