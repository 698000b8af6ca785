/*
 * Plain integer black, white and gray levels, the payload passed by ValuesUpdated.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelStretcherInfo
    {
        int Black { get; }
        int White { get; }
        int Gray { get; }
    }

}
