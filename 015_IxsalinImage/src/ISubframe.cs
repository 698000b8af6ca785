/*
 * Subframe held as four updatable integer ranges, including width and height, with a full-frame
 * action and a read-only IsFullFrame flag.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISubframe:ISimpleUpdatable
    {
        ISmartRangeInt X { get; }

        ISmartRangeInt Y { get; }

        ISmartRangeInt Width { get; }

        ISmartRangeInt Height { get; }

        ISmartAction SetFullFrame { get; }

        ISmartHandler<bool> IsFullFrame { get; }
    }
}
