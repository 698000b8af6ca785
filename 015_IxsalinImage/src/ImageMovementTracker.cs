/*
 * Estimates how the stars shift between frames. It extracts stars from each image and aligns them
 * against the reference frame with a convex-hull align calculator. If that alignment fails, it
 * falls back to following the largest star. With setToNewImage false the reference is the first
 * frame after Reset; with true each frame becomes the reference for the next. The first frame
 * after Reset always returns a zero move.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class ImageMovementTracker {
        private bool setToNewImage;
        private IImage prevImage;
        private IArray<IImageStar> prevStars;

        private IImageAlignCalculator imageAlignCalc;
        private StarExtractorBasic starExtractor;
   
        private IImageStar guideStar;

        public ImageMovementTracker(bool setToNewImage) {
            this.setToNewImage = setToNewImage;
            this.starExtractor = new StarExtractorBasic();
            this.imageAlignCalc = new ImageAlignCalculatorConvexHull(new StarExtractorBasic());
            Reset();
        }

        public void Reset() {
            prevImage = null;
            prevStars = null;
            guideStar = null;
        }

        public Vector Update(IImage image) {
            IArray<IImageStar> stars = starExtractor.ExtractStars(image);
            Vector move = new Vector(0, 0);

            if (prevImage != null) {
                imageAlignCalc.Reset();
                IImageAlignParameters result;
                IImageAlignCalculatorIntermediateResults intermediateResults;
                if (!imageAlignCalc.Calculate(image, prevImage, out result, out intermediateResults, stars, prevStars)) {
                    // Fallback: picks the largest star with a radius above 1. The first failed
                    // frame only records it as the guide star, and later failures measure against
                    // that star.
                    double bestRadius = 0;
                    IImageStar star = null;
                    foreach (IImageStar s in stars) {
                        if ((s.Radius > 1.0) && (s.Radius > bestRadius)) {
                            star = s;
                            bestRadius = s.Radius;
                        }
                    }
                    if ((guideStar != null) && (star != null)) {
                        double dx = star.Position.X - guideStar.Position.X;
                        double dy = star.Position.Y - guideStar.Position.Y;
                        move = new Vector(dx, dy);
                    }
                    if (guideStar == null) {
                        guideStar = star;
                    }
                } else {
                    // A successful alignment clears the guide star, so the next fallback starts
                    // again from a fresh star.
                    guideStar = null;
                    move = new Vector(-result.Shift.DX, result.Shift.DY);
                }
            }

            // The reference is replaced only when setToNewImage is true or no reference exists
            // yet.
            if (setToNewImage || (prevImage == null)) {
                prevImage = image;
                prevStars = stars;
            }
            return move;
        }
    }
}
