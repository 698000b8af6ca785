/*
 * Removes the given hot pixels from a raw image; nothing is returned.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPermanentHotPixelRemover
    {
        void RemoveHotPixels(IRawImage image, IArray<IPermanentHotPixel> hotPixels);
    }
}
