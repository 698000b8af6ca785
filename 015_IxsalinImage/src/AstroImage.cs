/*
 * Pairs an image with the stars extracted from it. Extraction runs once in the constructor, and
 * Stars is never recomputed afterwards.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AstroImage : IAstroImage
    {
        public AstroImage(IImage image, IStarExtractor starExtractor)
        {
            Image = image;
            Stars = starExtractor.ExtractStars(image);
        }

        public IImage Image { get; private set; }
        public IArray<IImageStar> Stars { get; private set; }
    }
}
