/*
 * Aligns a second image onto a first by matching star positions, and returns a rotation about the
 * matched stars' centroid plus a shift, always at scale 1. Calculate gets the stars and the
 * hot-pixel-filtered "useful" stars for each image through CalcImageResults. It keeps image one's
 * results until Reset, so a series of images can each be aligned against the same reference.
 * CalculateMatchedPairs feeds successive convex hull layers of the star points to PointsMatcher,
 * with an ImageAlignParamCalculator as the checker. That checker derives the parameters from
 * matched pairs and accepts them only when every pair passes its distance check. If the useful
 * stars give no match, Calculate retries once with raw stars of radius over 1.
 */
using Ixsalin.Core;
using static Ixsalin.Core.Performance;
using System.Diagnostics;
using System;

namespace Ixsalin.Image
{
    public class ImageAlignCalculatorConvexHull : IImageAlignCalculator
    {
        /// <summary>
        /// Supplies the star lists whenever Calculate is not handed them.
        /// </summary>
        private IStarExtractor starExtractor;

        /// <summary>
        /// Cached results for image one; while this is null, the next Calculate rebuilds them from
        /// its first image argument.
        /// </summary>
        private ImageAlignCalculatorIntermediateImageResults image1Results;
        /// <summary>
        /// Kept apart from image1Results.UsefulStars because the checker's CheckPoints overwrites
        /// that property with the matched stars; this copy lets later calls match against the full
        /// useful list again.
        /// </summary>
        private IArray<IImageStar> image1UsefulStars;

        public ImageAlignCalculatorConvexHull(IStarExtractor starExtractor)
        {
            this.starExtractor = starExtractor;
        }

        public void Reset()
        {
            // Only the image-one cache is dropped; image1UsefulStars is overwritten on the next
            // Calculate, because the null check reruns CalcImageResults.
            image1Results = null;
        }

        /// <summary>
        /// Returns true with the checker's parameters when any pass matches. On failure it still
        /// returns false, with whatever Param and IntermediateResults the checker last produced.
        /// oneStars is only read when image one's results are not cached; twoStars is read on every
        /// call.
        /// </summary>
        public bool Calculate(IImage one, IImage two, out IImageAlignParameters param, out IImageAlignCalculatorIntermediateResults results, IArray<IImageStar> oneStars = null, IArray<IImageStar> twoStars = null)
        {
            Stopwatch sw = Stopwatch.StartNew();

            App.Start(IxsalinImagePerformanceSections.ImageAlign);

            //Calculate the image's internal results e.g. stars and crop marks for both images
            if (image1Results == null)
            {
                // one and oneStars are ignored on later calls until Reset, so the first image
                // passed in becomes the fixed reference.
                image1Results = CalcImageResults(one, oneStars);
                image1UsefulStars = image1Results.UsefulStars;
            }
            var image2Results = CalcImageResults(two, twoStars);

            //convert the array of stars into an array of points
            var points1 = image1UsefulStars.Convert<Point2D, IImageStar>(s => s.Position);
            // Only positions go on to the hull and the matcher; radius and the other star data are
            // dropped here.
            var points2 = image2Results.UsefulStars.Convert<Point2D, IImageStar>(s => s.Position);

            //calculate our params checker
            var params1 = new ImageAlignParamCalculator(image1Results, image2Results);

            var t = sw.ElapsedMilliseconds;
            sw.Restart();

            //Calculate the matched pairs from both arrays of star points
            if (!CalculateMatchedPairs(points1, points2, image2Results, params1))
            {
                //something has gone wrong - try again with the raw stars, dropping the smallest ones
                points1 = image1Results.RawStars.Filter(s => s.Radius > 1D).Convert<Point2D, IImageStar>(s => s.Position);
                // The fallback keeps raw stars with a radius strictly over 1, a wider set than the
                // 1.5 useful cut: a radius-1.2 star joins here. Image one's raw list comes from
                // its cached results.
                points2 = image2Results.RawStars.Filter(s => s.Radius > 1D).Convert<Point2D, IImageStar>(s => s.Position);

                //try again
                if (!CalculateMatchedPairs(points1, points2, image2Results, params1))
                {
                    // The performance section is closed on both exits.
                    App.Stop(IxsalinImagePerformanceSections.ImageAlign);
                    //no ...failed
                    param = params1.Param;
                    results = params1.IntermediateResults;
                    return false;
                }
            }

            t = sw.ElapsedMilliseconds;
            sw.Restart();

            App.Stop(IxsalinImagePerformanceSections.ImageAlign);

            //we found a match
            param = params1.Param;
            results = params1.IntermediateResults;

            return true;
        }

        /// <summary>
        /// Tries up to three passes and stops at the first one the matcher accepts. Pass one uses
        /// only each image's outer hull vertices. Pass two adds the hull of the points left inside
        /// it, and pass three adds the next inner hull, so the point sets grow layer by layer from
        /// the outside in. Only the first pass gives true as MatchPoints's third argument. All
        /// passes report to the same checker, so its Param reflects the last pairs it was given.
        /// </summary>
        private bool CalculateMatchedPairs(IArray<Point2D> points1, IArray<Point2D> points2, ImageAlignCalculatorIntermediateImageResults image2Results, IMatchedPointsChecker checker)
        {
            //first pass - use all the points
            var hullPoints1 = ConvexHullCalculator.Calculate(points1);
            var hullPoints2 = ConvexHullCalculator.Calculate(points2);

            // The first-pass hulls are stored on both result objects whatever the outcome; later
            // passes do not replace them.
            image1Results.ConvexHull = hullPoints1;
            image2Results.ConvexHull = hullPoints2;

            if (PointsMatcher.MatchPoints(hullPoints1.Points, hullPoints2.Points, true, checker))
            {
                //this worked first time - use this
                return true;
            }

            //second pass - use just the internal points
            var h1 = ConvexHullCalculator.Calculate(hullPoints1.InternalPoints);
            // The second layer: hulls of the points that the outer hulls left inside.
            var h2 = ConvexHullCalculator.Calculate(hullPoints2.InternalPoints);

            var points3 = hullPoints1.Points.Combine(h1.Points);
            var points4 = hullPoints2.Points.Combine(h2.Points);

            if (PointsMatcher.MatchPoints(points3, points4, false, checker))
            {
                //this worked - use this
                return true;
            }

            //third pass - use just the internal points again
            h1 = ConvexHullCalculator.Calculate(h1.InternalPoints);
            h2 = ConvexHullCalculator.Calculate(h2.InternalPoints);

            // The third layer is the hull of the points inside the second-layer hull, added to the
            // two layers already combined.
            points3 = points3.Combine(h1.Points);
            points4 = points4.Combine(h2.Points);
            if (PointsMatcher.MatchPoints(points3, points4, false, checker))
            {
                //this worked - use this
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the pair whose One point lies nearest to point and returns a new array holding
        /// every other pair in their original order. An empty input comes back as the same
        /// instance. Only a strictly smaller distance moves closestIndex, so on a tie the earliest
        /// pair is removed: distances 4, 2, 2 remove index 1.
        /// </summary>
        private IArray<IPointPair> RemoveClosestPair(IArray<IPointPair> matchedPairs, Point2D point)
        {
            var length = matchedPairs.Count;
            if (matchedPairs.Count == 0) return matchedPairs;

            var closestIndex = 0;
            var closestDistn = point.DistanceTo(matchedPairs[0].One);

            for (var i = 1; i < length; i++)
            {
                var distn = point.DistanceTo(matchedPairs[i].One);
                if (distn < closestDistn)
                {
                    closestIndex = i;
                    closestDistn = distn;
                }
            }
            var newPairs = new SimpleArray<IPointPair>();

            for (var i = 0; i < length; i++)
            {
                if (i != closestIndex)
                {
                    newPairs.Add(matchedPairs[i]);
                }
            }
            return newPairs;
        }

        /// <summary>
        /// Stars passed in take precedence over extraction. HotPixelFinder returns the hot pixels
        /// and hands back the remaining stars in s2. The useful list comes from s2 through
        /// ImageStar.RemoveStarsSmallerThan with 1.5. s1, the list before hot-pixel filtering, goes
        /// in as the first argument, which the fallback in Calculate reads back as RawStars.
        /// </summary>
        private ImageAlignCalculatorIntermediateImageResults CalcImageResults(IImage image, IArray<IImageStar> stars)
        {
            var s1 = stars ?? starExtractor.ExtractStars(image);
            IArray<IImageStar> s2;
            var hotPixels1 = HotPixelFinder.FindHotPixels(image.GetMainPixelList(), s1, out s2);
            var useful1 = ImageStar.RemoveStarsSmallerThan(s2, 1.5);

            //create intermediate results
            return new ImageAlignCalculatorIntermediateImageResults(s1, hotPixels1, useful1);
        }
    }



    /// <summary>
    /// A checker that turns a set of matched point pairs into alignment parameters and judges them.
    /// Each CheckPoints call replaces Param and IntermediateResults and writes the matched stars
    /// into both images' result objects. The values read afterwards are therefore from the last
    /// call, whether or not it was accepted.
    /// </summary>
    public class ImageAlignParamCalculator : IMatchedPointsChecker
    {
        private ImageAlignParameters param;
        private ImageAlignCalculatorIntermediateResults intermediateResults;
        private ImageAlignCalculatorIntermediateImageResults image1Results;
        private ImageAlignCalculatorIntermediateImageResults image2Results;

        public ImageAlignParamCalculator(ImageAlignCalculatorIntermediateImageResults image1Results, ImageAlignCalculatorIntermediateImageResults image2Results)
        {
            this.image1Results = image1Results;
            this.image2Results = image2Results;
        }

        /// <summary>
        /// Example: matched centroids centre1 (110,50) and centre2 (100,48) give a shift of (10,2).
        /// Moving image two's stars by that shift lays the two centroids on top of each other, so
        /// only a rotation about centre1 is left to find. The verdict comes from CheckParamsAreGood
        /// on the same pairs.
        /// </summary>
        public bool CheckPoints(IArray<IPointPair> matchedPairs)
        {
            IArray<IImageStar> stars1, stars2;
            IArray<IStarPair> starPairs = CreateStarPairs(matchedPairs, out stars1, out stars2);

            // These replace the useful stars on the shared result objects, including image one's
            // cached results.
            image1Results.UsefulStars = stars1;
            image2Results.UsefulStars = stars2;

            //now calculate params
            var centre1 = CalculateCentreAverage(stars1);
            var centre2 = CalculateCentreAverage(stars2);

            //delta x and y in plane is just difference in the centres
            var shift = centre1 - centre2;

            //shift stars (note that centres of rotation still remain the same
            var shiftedStars1 = ShiftImageStars(stars2, shift);

            //need to work out rotation from the centre of our images of matched stars
            var rotation = CalculateRotation(stars1, shiftedStars1, centre1);

            //update our val
            param = new ImageAlignParameters(rotation, centre1, shift, 1.0);
            intermediateResults = new ImageAlignCalculatorIntermediateResults(image1Results, image2Results, starPairs, param);

            //now let sure all points now match
            return CheckParamsAreGood(matchedPairs, param);
        }

        /// <summary>
        /// Wraps each pair's points in new ImageStar objects with fixed width, height and radius
        /// (2.5, 2.5, 5), so the star-based helpers can run on plain points. stars1 and stars2 stay
        /// index-aligned with the pairs, and each StarPair keeps the pair's Distance.
        /// </summary>
        static private IArray<IStarPair> CreateStarPairs(IArray<IPointPair> pairs, out IArray<IImageStar> stars1, out IArray<IImageStar> stars2)
        {
            var starPairs = new SimpleArray<IStarPair>();
            var imageStars1 = new SimpleArray<IImageStar>();
            var imageStars2 = new SimpleArray<IImageStar>();

            foreach (var p in pairs)
            {
                var star1 = imageStars1.Add(new ImageStar(p.One, 2.5D, 2.5D, 5D, p.One.X, p.One.X));
                var star2 = imageStars2.Add(new ImageStar(p.Two, 2.5D, 2.5D, 5D, p.Two.X, p.Two.X));
                starPairs.Add(new StarPair(star1, star2, p.Distance));
            }

            stars1 = imageStars1;
            stars2 = imageStars2;

            return starPairs;
        }

        /// <summary>
        /// For each index, this takes the cosine of the angle between the two stars' vectors from
        /// centre, clamped to [-1, 1], with 1 used when either vector has zero length. The angle is
        /// the arccos of the mean cosine, so it lies in 0..π. Its sign comes from a vote: a
        /// positive cross product counts toward clockCount, zero or negative toward antiClockCount,
        /// and the angle is negated only when clockCount wins outright. Example: cosines 1 and 0
        /// average 0.5, giving about 1.047 rad. Lists of unequal length throw.
        /// </summary>
        private Angle CalculateRotation(IArray<IImageStar> stars1, IArray<IImageStar> stars2, Point2D centre)
        {
            var stats = new Stats();
            var length = stars1.Count;
            if (stars2.Count != length)
            {
                throw new ArgumentException("CalculateRotation: Somethings gone wrong! The lists differ in the number of stars");
            }

            var antiClockCount = 0;
            var clockCount = 0;

            for (var i = 0; i < length; i++)
            {
                var one = stars1[i].Position;
                var two = stars2[i].Position;

                var vectorOne = one - centre;
                var vectorTwo = two - centre;

                var dot = vectorOne.Dot(vectorTwo);
                var oneMag = vectorOne.Magnitude();
                var twoMag = vectorTwo.Magnitude();

                var calc = (oneMag * twoMag) > 0 ? Math.Min(1D, Math.Max(-1D, dot / (oneMag * twoMag))) : 1D;

                //determine if this is +ve or -ve
                var cross = (one.X - centre.X) * (two.Y - centre.Y) - (one.Y - centre.Y) * (two.X - centre.X);
                if (cross > 0)
                {
                    clockCount++;
                }
                else
                {
                    antiClockCount++;
                }
                stats.AddData(calc);
            }

            //arccos of the mean cos is our answer
            var meanCos = Math.Acos(stats.Mean);
            if (clockCount > antiClockCount)
            {
                meanCos = -meanCos;
            }
            return Angle.FromRadians(meanCos);
        }

        /// <summary>
        /// Centroid by plain mean: stars at (0,0) and (4,2) give (2,1).
        /// </summary>
        private Point2D CalculateCentreAverage(IArray<IImageStar> stars)
        {
            var stats1 = new Stats();
            var stats2 = new Stats();

            foreach (var star in stars)
            {
                var position = star.Position;
                stats1.AddData(position.X);
                stats2.AddData(position.Y);
            }

            return new Point2D(stats1.Mean, stats2.Mean);
        }

        /// <summary>
        /// Midpoint of the bounding box rather than the mean: x values 2, 3 and 10 give 6 here,
        /// where the mean would be 5.
        /// </summary>
        private Point2D CalculateCentre(IArray<IImageStar> stars)
        {
            var stats1 = new Stats();
            var stats2 = new Stats();

            foreach (var star in stars)
            {
                var position = star.Position;
                stats1.AddData(position.X);
                stats2.AddData(position.Y);
            }

            var x = stats1.Min + 0.5 * stats1.Range;
            var y = stats2.Min + 0.5 * stats2.Range;

            return new Point2D(x, y);
        }

        /// <summary>
        /// Builds new stars moved by shift and copies every other field, so the input list is left
        /// as it was.
        /// </summary>
        private IArray<IImageStar> ShiftImageStars(IArray<IImageStar> stars, DPoint2D shift)
        {
            var newLocations = new SimpleArray<IImageStar>();

            foreach (var star in stars)
            {
                newLocations.Add(new ImageStar(star.Position + shift, star.Width, star.Height, star.Radius, star.XStart, star.XEnd));
            }
            return newLocations;
        }

        /// <summary>
        /// Applies the parameters to each pair's second point in this order: shift, move the origin
        /// to the centre of rotation, rotate by [cos −sin; sin cos], move back. It then measures
        /// the distance to the first point. Any pair that Equation.Compare does not rate equal to
        /// 0.0, given 3.0 as its third argument, rejects the whole set; an empty set passes.
        /// </summary>
        private static bool CheckParamsAreGood(IArray<IPointPair> matchedPairs, IImageAlignParameters param)
        {
            var sin = param.Rotation.Sin;
            var cos = param.Rotation.Cos;
            var xCent = param.CentreOfRotation.X;
            var yCent = param.CentreOfRotation.Y;
            var dx = param.Shift.DX;
            var dy = param.Shift.DY;

            foreach (var pair in matchedPairs)
            {
                var two = pair.Two;
                var x = two.X + dx;
                var y = two.Y + dy;

                //shift origin to centre of rotation
                x = x - xCent;
                y = y - yCent;

                //rotate
                var rotatedX = x * cos - y * sin;
                // rotatedX is held aside because the old x is still needed to compute y.
                y = x * sin + y * cos;
                x = rotatedX;

                //shift up a bit
                x = x + xCent;
                y = y + yCent;

                //create new val
                var newPoint = new Point2D(x, y);

                // check val
                if (Equation.Compare(newPoint.DistanceTo(pair.One), 0.0, 3.0) != InEquality.EqualTo)
                {
                    return false;
                }
            }

            return true;
        }

        public IImageAlignParameters Param
        {
            get { return param; }
        }

        public IImageAlignCalculatorIntermediateResults IntermediateResults
        {
            get { return intermediateResults; }
        }
    }
}
