/*
 * Aligns two images by translation alone. Stars are found, hot pixels filtered out, stars under
 * radius 1.5 dropped, the rest paired by StarMatcher, and the shift averaged over the pairs
 * TrimPairs keeps. Image one's stars are cached until Reset, so repeated calls align each new
 * second image to the same first one. Calculate always returns true, with zero rotation, a zero
 * centre and scale 1.
 */
using System;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public class ImageAlignCalculatorShiftOnly : IImageAlignCalculator
    {
        private IStarExtractor starExtractor;
        private HotPixelRemoverStarBased hotPixelRemover;
        private IArray<IImageStar> stars1;
        private IArray<IHotPixel> hotPixels1;
        private IArray<IImageStar> usefulStars1;

        /// <summary>
        /// A shared instance with the default extractor; its image-one cache is shared by every
        /// user of Standard.
        /// </summary>
        static IImageAlignCalculator standard = new ImageAlignCalculatorShiftOnly();
        static public IImageAlignCalculator Standard
        {
            get { return standard; }
        }

        public ImageAlignCalculatorShiftOnly()
        {
            starExtractor = StarExtractor.Advanced;
            hotPixelRemover = new HotPixelRemoverStarBased();
        }

        public ImageAlignCalculatorShiftOnly(IStarExtractor starExtractor)
        {
            this.starExtractor = starExtractor;
            hotPixelRemover = new HotPixelRemoverStarBased();
        }

        public void Reset()
        {
            stars1 = null;
            hotPixels1 = null;
            usefulStars1 = null;
        }

        public bool Calculate(IImage image1, IImage image2, out IImageAlignParameters param, out IImageAlignCalculatorIntermediateResults results, IArray<IImageStar> oneStars = null, IArray<IImageStar> twoStars = null)
        {
            App.Start(IxsalinImagePerformanceSections.ImageAlign);

            //Find Stars and Hot pixels
            var p1 = image1.GetMainPixelList();
            if (stars1 == null)
            {

                // oneStars is only read while the cache is empty.
                stars1 = oneStars ?? starExtractor.ExtractStars(image1);

                // stars1 is replaced by the list FindHotPixels hands back, so the cached and
                // reported stars are the filtered ones.
                hotPixels1 = HotPixelFinder.FindHotPixels(p1, stars1, out stars1);

                usefulStars1 = RemoveStarsSmallerThan(stars1, 1.5);
            }


            var stars2 = twoStars ?? starExtractor.ExtractStars(image2);
            var p2 = image2.GetMainPixelList();
            var hotPixels2 = HotPixelFinder.FindHotPixels(p2, stars2, out stars2);
            // Only image two's pixel list goes through the hot-pixel remover here; image one's
            // pixels are not passed to it.
            hotPixelRemover.RemoveHotPixels(p2, hotPixels2);
            var usefulStars2 = RemoveStarsSmallerThan(stars2, 1.5D);

            //Match up the stars
            var pairedStars = StarMatcher.CalculatePairs(usefulStars1, usefulStars2);
            // At most 10 pairs feed the average shift, while every pair goes into the results.
            var topPairs = TrimPairs(pairedStars, 10);

            //Calculate the mean shift from image2 to image 1
            var avShift = StarCalculator.CalculateAverageShift(topPairs);

            //set up return values
            var one = new ImageAlignCalculatorIntermediateImageResults(stars1, hotPixels1, usefulStars1);
            var two = new ImageAlignCalculatorIntermediateImageResults(stars2, hotPixels2, usefulStars2);

            //Calculate new Sigmas
            var newSigma1 = new Stats();
            foreach (var p in pairedStars)
            {
                var check = p.VectorAB + avShift;
                newSigma1.AddData(Equation.Pythag(check.DX, check.DY));
            }

            var newSigma2 = new Stats();
            foreach (var p in topPairs)
            {
                var check = p.VectorAB + avShift;
                newSigma2.AddData(Equation.Pythag(check.DX, check.DY));
            }

            App.Stop(IxsalinImagePerformanceSections.ImageAlign);
            param = new ImageAlignParameters(Angle.Zero, Point2D.Zero, avShift, 1.0);
            results = new ImageAlignCalculatorIntermediateResults(one, two, pairedStars, param);
            return true;
        }

        /// <summary>
        /// Keeps stars whose radius is at least minRadius, in their original order: with 1.5, a
        /// radius of exactly 1.5 stays and 1.49 goes.
        /// </summary>
        IArray<IImageStar> RemoveStarsSmallerThan(IArray<IImageStar> stars, double minRadius)
        {
            var list = new SimpleArray<IImageStar>();
            foreach (var star in stars)
            {
                if (star.Radius >= minRadius) list.Add(star);
            }
            return list;
        }

        /// <summary>
        /// With fewer than limit pairs, the input comes back unchanged. Otherwise every pair goes
        /// into an OrderedArray built with a Size comparer and limit, which decides which pairs
        /// remain; exactly limit pairs also take this path.
        /// </summary>
        IArray<IStarPair> TrimPairs(IArray<IStarPair> pairs, int limit)
        {
            if (pairs.Count < limit) return pairs;

            var newArray = new OrderedArray<IStarPair>((a, b) => a.Size > b.Size ? InEquality.More : InEquality.Less, limit);
            foreach (var p in pairs)
            {
                newArray.Add(p);
            }
            return newArray;
        }
    }
}
