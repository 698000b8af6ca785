using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISaturationFilter:ISimpleUpdatable
    {
        ISmartRangeInt Saturation { get; }
        ISmartRangeInt Brightness { get; }
    }

    public interface ISaturationFilterDetails
    {
        int Saturation { get; }
        int Brightness { get; }
    }
}
