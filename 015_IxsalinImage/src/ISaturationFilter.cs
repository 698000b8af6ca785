/*
 * Saturation and brightness filter held as integer ranges. It can be loaded from a details object
 * that holds plain integers, and applied to a colour image.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISaturationFilter:ISimpleUpdatable
    {
        ISmartRangeInt Saturation { get; }
        ISmartRangeInt Brightness { get; }

        void SetFrom(ISaturationFilterDetails details);
        void ApplyTo(IColourImage image);
    }

    public interface ISaturationFilterDetails
    {
        int Saturation { get; }
        int Brightness { get; }
    }
}
