/*
 * Measures how far a star's brightness extends from a chosen pixel along its row and column, and
 * returns the extents as a 2D FWHM. The calculator walks outward in four directions over the raw
 * pixel array, and each walk stops where pixels fall below a threshold taken from the image
 * statistics. An extension method accepts an image in place of its pixel list.
 */
using Ixsalin.Core;
using System.Collections.Generic;

namespace Ixsalin.Image
{
    public static class IFWHM2DCalculatorExtender
    {        
        public static IFWHM2D Calculate(this IFWHM2DCalculator calculator, IImage image, int x, int y)
        {
            var pixels = image.GetMainPixelList();
            
            // An image without a main pixel list yields the all-zero FWHM2D instead of null.
            if (pixels == null)
            {
                return FWHM2D.Empty;
            }

            return calculator.Calculate(pixels, x, y);
        }       
    }

    /// <summary>
    /// Calculates 2D FWHM values.
    /// </summary>
    public class FWHM2DCalculator : IFWHM2DCalculator
    {
        /// <summary>
        /// Calculates the 2D FWHM values given a position in <see cref="IImage"/>.
        /// </summary>
        /// <param name="pixels">Calculates the given structure.</param>
        /// <param name="x">The X position to calculate on.</param>
        /// <param name="y">The Y position to calculate on.</param>
        /// <returns>The 2D FWHM structure.</returns>
        public IFWHM2D Calculate(IPixelList pixels, int x, int y)
        {
            int width = pixels.Width;
            int height = pixels.Height;
            ushort[] values = pixels.RawArray;
            IStats stats = pixels.Stats;
            int leftHalfX, leftFullX, rightHalfX, rightFullX, topHalfY, topFullY, bottomHalfY, bottomFullY;

            // startX and endX are the array indexes bounding row y; xStart and xEnd bound column
            // x, with xEnd one row past the last.
            int startX = y * width;
            int endX = startX + width;

            int xStart = x; 
            int xEnd = (height * width) + x;
            int startIndex = (y * width) + x;

            double value = pixels.RawArray[startIndex];
            
            // The full threshold is a quarter of a standard deviation above the mean; half
            // combines it with the centre pixel value through Equation.Mid.
            double highValue = stats.Mean + (0.25 * stats.SD);
            double half = Equation.Mid(highValue, value);

            GetValues(values, x, half, highValue, false, Iterators.BackwardLoop(startIndex, startX), out leftHalfX, out leftFullX);
            GetValues(values, x, half, highValue, true, Iterators.ForwardLoop(startIndex, endX), out rightHalfX, out rightFullX);
            GetValues(values, y, half, highValue, false, Iterators.BackwardLoop(startIndex, xStart, width), out topHalfY, out topFullY);
            GetValues(values, y, half, highValue, true, Iterators.ForwardLoop(startIndex, xEnd, width), out bottomHalfY, out bottomFullY);

            FWHM horizontal = new FWHM(leftFullX, leftHalfX, x, rightHalfX, rightFullX);
            
            return new FWHM2D(
                new FWHM(topFullY, topHalfY, y, bottomHalfY, bottomFullY),
                horizontal);
        }

        /// <summary>
        /// Walks the iterator and counts steps as +1 forward or -1 backward, added to defaultValue,
        /// so the results are coordinates. The first pixel below halfValue sets halfResult; the
        /// first below fullValue sets fullResult and ends the walk, leaving halfResult at
        /// defaultValue if it was not yet set. For example, x=10 backward over values 900, 400, 100
        /// with half 500 and full 200 gives half 9 and full 8, with the first yielded index counted
        /// as step 0.
        /// </summary>
        static void GetValues(ushort[] pixels, int defaultValue, double halfValue, double fullValue, bool isForward, IEnumerable<int> iterator, out int halfResult, out int fullResult)
        {
            bool foundHalf = false;
            halfResult = defaultValue;
            fullResult = defaultValue;

            int counter = 0;
            foreach(var index in iterator)
            {
                double value = pixels[index];
                if (!foundHalf && value < halfValue)
                {
                    halfResult = defaultValue + counter;
                    foundHalf = true;
                }
                if (value < fullValue)
                {
                    fullResult = defaultValue + counter;
                    return;
                }

                if (isForward) 
                {
                    counter++;
                }
                else
                {
                    counter--;
                }                
            }

            // If the walk runs off the row or column, both results take the final count, one step
            // past the last pixel visited.
            if (!foundHalf)
            {
                halfResult = defaultValue + counter;
            }
            fullResult = defaultValue + counter;
        }
    }
}
