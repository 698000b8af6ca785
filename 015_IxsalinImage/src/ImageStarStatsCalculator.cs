namespace Ixsalin.Image
{
    using System;
    using System.Collections.Generic;
    using Ixsalin.Core;

    /// <summary>
    /// Works out the full width at half maximum of a star found in an image.
    /// </summary>
    public static class ImageStarStatsCalculator
    {
        /// <summary>
        /// Peaks at or above this are taken as saturated: their profile is cut off, so their width is not measured.
        /// </summary>
        private const double SaturationLevel = 65000;

        /// <summary>
        /// The smallest height of the peak above the background, in standard deviations of the background.
        /// </summary>
        private const double MinPeakSD = 3.0;

        private class ImageStarStats : IImageStarStats
        {
            public ImageStarStats(IImageStar star, bool isValid, double fwhm)
            {
                Star = star;
                IsValid = isValid;
                FWHM = fwhm;
            }

            public IImageStar Star { get; private set; }

            public bool IsValid { get; private set; }

            public double FWHM { get; private set; }

            public override string ToString()
            {
                return IsValid ? string.Format("FWHM: {0:f2}", FWHM) : "Invalid";
            }
        }

        /// <summary>
        /// Calculates the FWHM of the star: the peak is the brightest pixel within the star's radius of its centre, the background
        /// the median of the pixels on a square round the star; the widths across the peak's row and column at half the peak's
        /// height above the background (interpolated between pixels) are averaged.
        /// </summary>
        /// <param name="pixels">The pixels of the image.</param>
        /// <param name="pointer">A pointer to the pixels.</param>
        /// <param name="star">The star.</param>
        /// <returns>The FWHM, not valid when the star is saturated, too faint or too near the edge, or its profile does not fall to half.</returns>
        public static unsafe IImageStarStats Calculate(IPixelList pixels, IUShortPointer pointer, IImageStar star)
        {
            int width = pixels.Width;
            int height = pixels.Height;
            ushort* p = pointer.Pointer;

            int cx = Equation.ClosestInt(star.Position.X);
            int cy = Equation.ClosestInt(star.Position.Y);
            int searchRadius = Math.Max(1, (int)Math.Ceiling(star.Radius));

            // how far out the profile may be followed, and where the background is taken
            int outerRadius = Math.Max(5, (3 * searchRadius) + 3);

            if (cx - outerRadius < 0 || cy - outerRadius < 0 || cx + outerRadius >= width || cy + outerRadius >= height)
            {
                return new ImageStarStats(star, false, 0);
            }

            // the peak
            int peakX = cx;
            int peakY = cy;
            ushort peak = 0;
            for (int y = cy - searchRadius; y <= cy + searchRadius; y++)
            {
                ushort* row = p + (y * width);
                for (int x = cx - searchRadius; x <= cx + searchRadius; x++)
                {
                    if (row[x] > peak)
                    {
                        peak = row[x];
                        peakX = x;
                        peakY = y;
                    }
                }
            }

            if (peak >= SaturationLevel)
            {
                return new ImageStarStats(star, false, 0);
            }

            // the background: median and spread of the square round the star
            var ring = new List<ushort>(8 * outerRadius);
            for (int i = -outerRadius; i <= outerRadius; i++)
            {
                ring.Add(p[((cy - outerRadius) * width) + cx + i]);
                ring.Add(p[((cy + outerRadius) * width) + cx + i]);
                if (i != -outerRadius && i != outerRadius)
                {
                    ring.Add(p[((cy + i) * width) + cx - outerRadius]);
                    ring.Add(p[((cy + i) * width) + cx + outerRadius]);
                }
            }
            ring.Sort();
            double background = ring[ring.Count / 2];
            var ringStats = new Stats();
            foreach (var value in ring)
            {
                ringStats.AddData(value);
            }
            double noise = Math.Max(ringStats.SD, 1.0);

            double amplitude = peak - background;
            if (amplitude < MinPeakSD * noise)
            {
                return new ImageStarStats(star, false, 0);
            }

            double half = background + (0.5 * amplitude);

            // the peak may sit off the star's centre, so leave the whole walk inside the area checked above
            int maxWalk = outerRadius - Math.Max(Math.Abs(peakX - cx), Math.Abs(peakY - cy));

            double left, right, up, down;
            if (!TryFindHalf(p + (peakY * width) + peakX, -1, maxWalk, half, out left) ||
                !TryFindHalf(p + (peakY * width) + peakX, 1, maxWalk, half, out right) ||
                !TryFindHalf(p + (peakY * width) + peakX, -width, maxWalk, half, out up) ||
                !TryFindHalf(p + (peakY * width) + peakX, width, maxWalk, half, out down))
            {
                return new ImageStarStats(star, false, 0);
            }

            double fwhm = 0.5 * ((left + right) + (up + down));
            return new ImageStarStats(star, true, fwhm);
        }

        /// <summary>
        /// Walks from the peak in one direction until the profile drops below the half level, and gives the distance to the
        /// crossing, interpolated between the last pixel above and the first below.
        /// </summary>
        private static unsafe bool TryFindHalf(ushort* peak, int step, int maxWalk, double half, out double distance)
        {
            double previous = *peak;
            ushort* pixel = peak;
            for (int i = 1; i <= maxWalk; i++)
            {
                pixel += step;
                double value = *pixel;
                if (value < half)
                {
                    distance = (i - 1) + ((previous - half) / (previous - value));
                    return true;
                }
                previous = value;
            }

            distance = 0;
            return false;
        }
    }
}
