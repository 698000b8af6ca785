/*
 * Pairs two image stars with a distance, a size and a VectorAB point.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IStarPair
    {
        IImageStar A { get; }
        IImageStar B { get; }
        double Distance { get; }
        double Size { get; }
        DPoint2D VectorAB { get; }
    }
}
