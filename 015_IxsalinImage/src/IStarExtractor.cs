/*
 * Extracts an array of image stars from a pixel list.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IStarExtractor
    {
        IArray<IImageStar> ExtractStars(IPixelList pixels);
    }
}
