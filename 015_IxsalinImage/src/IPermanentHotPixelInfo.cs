/*
 * Details for one hot pixel: its index, NmrNeighbour, value and SDs figure.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPermanentHotPixelInfo
    {
        int PixelIndex { get; }
        int NmrNeighbour { get; }
        double Value { get; }
        double SDs { get; }
    }
}
