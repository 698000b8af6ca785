/*
 * One hot pixel given by index, with separate integer neighbour arrays for mono and colour images.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPermanentHotPixel
    {
        int PixelIndex { get; }
        IArray<int> MonoNeighbours { get; }
        IArray<int> ColourNeighbours { get; }
    }
}
