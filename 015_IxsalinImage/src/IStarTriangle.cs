/*
 * Three image stars with a triangle width and length held as doubles.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IStarTriangle
    {
        IImageStar A { get; }
        IImageStar B { get; }
        IImageStar C { get; }

        double Width { get; }
        double Length { get; }
    }
}
