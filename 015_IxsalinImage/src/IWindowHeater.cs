/*
 * Window heater power as an integer range, with an availability flag.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IWindowHeater
    {
        ISmartHandler<bool> HasWindowHeater { get; }
        ISmartRangeInt Power { get; }
    }
}
