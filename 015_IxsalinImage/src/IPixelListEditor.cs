/*
 * Writable pixel list that can be resized, copied from another list, and have its stats and
 * histogram cleared.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelListEditor : IPixelList
    {
        void SetPixels(int width, int height);
        void CopyFrom(IPixelList toCopy);
        void ClearStatsAndHistogram();
    }
}
