/*
 * Extension methods that read or change an IPixelList's row-major ushort buffer through a pixel
 * pointer, indexing pixels as y * Width + x. The rectangle methods check bounds, then walk rows by
 * adding the list width to a running index. The central variants place the rectangle or circle on
 * Width / 2, Height / 2. Other helpers compute star and background stats inside a circle and its
 * surrounding annulus, add a saturating constant, subtract one list from another with an offset,
 * compare sizes and count zero pixels. Each method opens and disposes its own pointer, so nothing
 * is kept between calls.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public static class IPixelListExtender
    {
        /// <summary>
        /// Row-major: on a list 100 wide, (3, 2) maps to index 203. There is no bounds check.
        /// </summary>
        public static int GetPixelIndex(this IPixelList pixelList, int x, int y)
        {
            return y * pixelList.Width + x;
        }

        /// <summary>
        /// Rejects any rectangle that reaches past an edge or starts at a negative coordinate. A
        /// width or height of zero yields an empty Stats.
        /// </summary>
        public unsafe static IStats GetSubStats(this IPixelList pixelList, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || x + width > pixelList.Width || y + height > pixelList.Height)
            {
                throw new ArgumentException(string.Format("The requested sub dimensions fall outside of the pixels dimensions.\nPixel Dimensions: {0}x{1}\nRequested Sub: {2},{3} {4}x{5}",
                    pixelList.Width, pixelList.Height,
                    x, y, width, height));
            }
            using (var pointer = pixelList.CreatePixelPointer())
            {
                var pixels = pointer.Pointer;
                var stats = new Stats();
                var pWidth = pixelList.Width;
                var pHeight = pixelList.Height;
                // Index of the rectangle's top-left pixel. After each row it advances by the full
                // list width, so it lands on the same column of the next row.
                int index = pWidth * y + x;
                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        stats.AddData(pixels[index + i]);
                    }
                    index += pWidth;
                }
                return stats;
            }
        }
        /// <summary>
        /// Integer halving shifts odd-sized rectangles up and left. On a 101x101 list a 5x5 request
        /// starts at (48, 48). A request larger than the list gives a negative start, and
        /// GetSubStats throws.
        /// </summary>
        public static IStats GetCentralSubStats(this IPixelList pixelList, int width, int height)
        {
            int sx = pixelList.Width / 2;
            int sy = pixelList.Height / 2;

            int hWidth = width / 2;
            int hHeight = height / 2;
            return pixelList.GetSubStats(sx - hWidth, sy - hHeight, width, height);
        }

        /// <summary>
        /// Pixels strictly closer than radius to (x, y) go to the star stats. Pixels farther than
        /// radius + gap and closer than radius + gap + annulus go to the background. Pixels in the
        /// gap ring are ignored. Only the square around the outer circle is scanned.
        /// </summary>
        public unsafe static IMaxImRadialStats GetMaxImRadialStats(this IPixelList pixelList, int x, int y, double radius, double gap, double annulus)
        {
            int nmrXPixels = pixelList.Width;
            int nmrYPixels = pixelList.Height;

            double endCircleStart = radius + gap;
            double xCalcDistance = endCircleStart + annulus;

            // With radius 3, gap 2 and annulus 4, the outer distance is 9. The scan box spans that
            // distance on each side of the centre, bounded by BoundClosestInt to 0 and the last
            // column or row.
            int xS = Equation.BoundClosestInt(x - xCalcDistance, 0, nmrXPixels - 1);
            int xE = Equation.BoundClosestInt(x + xCalcDistance, 0, nmrXPixels - 1);
            int yS = Equation.BoundClosestInt(y - xCalcDistance, 0, nmrYPixels - 1);
            int yE = Equation.BoundClosestInt(y + xCalcDistance, 0, nmrYPixels - 1);

            var starStats = new Stats();
            var backgroundStats = new Stats();


            using (var pointer = pixelList.CreatePixelPointer())
            {
                var pixels = pointer.Pointer;
                for (var iPosY = yS; iPosY <= yE; iPosY++)
                {
                    int iXCalc = nmrXPixels * iPosY;
                    for (int iPosX = xS; iPosX <= xE; iPosX++)
                    {
                        double distFromCenter = Equation.Pythag(x - iPosX, y - iPosY);
                        ushort tempVal = pixels[iXCalc + iPosX];
                        // The comparisons are strict, so a pixel exactly at radius or at radius +
                        // gap falls in neither set.
                        if (distFromCenter < radius)
                        {
                            starStats.AddData(tempVal);
                        }
                        else if ((distFromCenter > endCircleStart) && (distFromCenter < (xCalcDistance)))
                        {
                            backgroundStats.AddData(tempVal);
                        }
                    }
                }
            }
            return new MaxImRadialStats(starStats.Mean, starStats.SD, backgroundStats.Mean, backgroundStats.SD);
        }
        public static IMaxImRadialStats GetCentralMaxImRadialStats(this IPixelList pixelList, double radius, double gap, double annulus)
        {
            int cX = pixelList.Width / 2;
            int cY = pixelList.Height / 2;
            return pixelList.GetMaxImRadialStats(cX, cY, radius, gap, annulus);
        }

        /// <summary>
        /// Uses the same bounds check and row walk as GetSubStats, but passes each pixel value to
        /// action in row order instead of collecting stats.
        /// </summary>
        public unsafe static void PerformSubAction(this IPixelList pixelList, int x, int y, int width, int height, Action<ushort> action)
        {
            if (x < 0 || y < 0 || x + width > pixelList.Width || y + height > pixelList.Height)
            {
                throw new ArgumentException(string.Format("The requested sub dimensions fall outside of the pixels dimensions.\nPixel Dimensions: {0}x{1}\nRequested Sub: {2},{3} {4}x{5}",
                    pixelList.Width, pixelList.Height,
                    x, y, width, height));
            }
            using (var pointer = pixelList.CreatePixelPointer())
            {
                var pixels = pointer.Pointer;
                var stats = new Stats();
                var pWidth = pixelList.Width;
                var pHeight = pixelList.Height;
                int index = pWidth * y + x;
                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        action(pixels[index + i]);
                    }
                    index += pWidth;
                }
            }
        }

        /// <summary>
        /// Centres the rectangle the same way as GetCentralSubStats, including the up-left shift
        /// for odd sizes.
        /// </summary>
        public static void PerformCentralSubAction(this IPixelList pixelList, int width, int height, Action<ushort> action)
        {
            int sx = pixelList.Width / 2;
            int sy = pixelList.Height / 2;

            int hWidth = width / 2;
            int hHeight = height / 2;
            pixelList.PerformSubAction(sx - hWidth, sy - hHeight, width, height, action);
        }

        /// <summary>
        /// Adds toAdd to every pixel in place, saturating at ushort.MaxValue. With toAdd 100, 65400
        /// becomes 65500, and any pixel at or above 65435 becomes 65535. Zero returns at once
        /// without opening a pointer, and every call returns true. The list's cached stats and
        /// histogram are not touched here.
        /// </summary>
        public unsafe static bool AddConstant(this IPixelList pixels, ushort toAdd)
        {
            if (toAdd == 0)
            {
                return true;
            }
            using (var pointer = pixels.CreatePixelPointer())
            {
                var pixelsRaw = pointer.Pointer;
                var nmrPixel = pixels.NmrPixel;
                if (toAdd > 0)
                {
                    ushort maxValueForAdding = (ushort)(ushort.MaxValue - toAdd);
                    for (int i = 0; i < nmrPixel; i++)
                    {
                        ushort val = pixelsRaw[i];
                        if (val >= maxValueForAdding)
                        {
                            pixelsRaw[i] = ushort.MaxValue;
                        }
                        else
                        {
                            pixelsRaw[i] = (ushort)(val + toAdd);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < nmrPixel; i++)
                    {
                        ushort val = pixelsRaw[i];
                        if (val <= toAdd)
                        {
                            pixelsRaw[i] = 0;
                        }
                        else
                        {
                            pixelsRaw[i] = (ushort)(val - toAdd);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Computes pixels[i] - toSubtract[i] + offset in int and clamps the result to 0..65535,
        /// writing back into pixels. For example, 100 - 300 + 50 gives 0 and 65000 - 0 + 1000 gives
        /// 65535. It returns false without changes when the pixel counts differ. Only the counts
        /// are compared, so lists of different shape but equal area are still subtracted index by
        /// index.
        /// </summary>
        public unsafe static bool Subtract(this IPixelList pixels, IPixelList toSubtract, ushort offset)
        {
            var nmrPixel = pixels.NmrPixel;
            if (toSubtract.NmrPixel != nmrPixel)
            {
                return false;
            }
            using (var pointPixel = pixels.CreatePixelPointer())
            {
                using (var pointSub = toSubtract.CreatePixelPointer())
                {
                    var pixelPixels = pointPixel.Pointer;
                    var toSubPixels = pointSub.Pointer;
                    for (int i = 0; i < nmrPixel; i++)
                    {
                        int tempSub = pixelPixels[i] - toSubPixels[i] + offset;
                        if (tempSub < 0)
                        {
                            tempSub = 0;
                        }
                        else if (tempSub > ushort.MaxValue)
                        {
                            tempSub = ushort.MaxValue;
                        }
                        pixelPixels[i] = (ushort)tempSub;
                    }
                }
            }
            return true;
        }

        public static bool AreSameSize(this IPixelList pixelsList, IPixelList toCompare)
        {
            if (pixelsList.Width != toCompare.Width)
            {
                return false;
            }
            if (pixelsList.Height != toCompare.Height)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts pixels whose value is exactly 0 across all NmrPixel entries.
        /// </summary>
        public unsafe static int NmrZeroPixels(this IPixelList pixels)
        {
            using (var pointer = pixels.CreatePixelPointer())
            {
                var raw = pointer.Pointer;
                var max = pixels.NmrPixel;
                var returnVal = 0;
                for (int i = 0; i < max; i++)
                {
                    if (raw[i] == 0)
                    {
                        returnVal++;
                    }
                }
                return returnVal;
            }
        }
    }
}
