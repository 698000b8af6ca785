/*
 * Wraps an array of permanent hot pixels.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPermanentHotPixelList
    {
        IArray<IPermanentHotPixel> Pixels { get; }
    }
}
