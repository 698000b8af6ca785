/*
 * Combines one 16-bit pixel buffer into a float stack, using stats, alignment and combine
 * parameters.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelListCombiner
    {
        void Combine(IFloatPointer stack, IUShortPointer toAdd, IStats stats, IImageAlignParameters alignParameters,
                     IImageCombinerParameters combineParameters);
    }
}
