/*
 * Times raw double[] access against access through the PixelArray indexer wrapper, both for
 * writing and for summing ten million values. The constructor builds both buffers, then runs each
 * pair of tests through PerformTest, which calls each function once before looping it n times.
 */
using System;
using System.Diagnostics;

namespace Ixsalin.Image
{
    /// <summary>
    /// Thin wrapper whose indexer reads and writes the wrapped array directly.
    /// </summary>
    public class PixelArray
    {
        double[] pixels;

        public PixelArray(double[] pixels, int width, int height)
        {
            this.pixels = pixels;
        }

        public double this[int index]
        {
            get { return pixels[index]; }
            set { pixels[index] = value; }
        }
    }

    public class PixelTimeTest
    {
        const int NmrPixel = 10000000;
        public PixelTimeTest()
        {
            var pixels = CreatePixels();
            // The wrapper gets its own buffer from a second CreatePixels call, so the two sides do
            // not share memory.
            var array = new PixelArray(CreatePixels(), NmrPixel, 1);

            PerformTest("AssignTest",
                        pixels,
                        array,
                        AssignTest,
                        AssignTest,
                        10);

            PerformTest("ReadTest",
                        pixels,
                        array,
                        ReadTest,
                        ReadTest,
                        10);

        }

        void PerformTest(string name, double[] pixels, PixelArray array,
                         Func<double[], double> pixelFunc,
                         Func<PixelArray, double> arrayFunc,
                         int n)
        {
            // Pre-time to distribute working set
            pixelFunc(pixels);
            arrayFunc(array);

            var sw = Stopwatch.StartNew();
            for (int i = 0; i < n; i++)
            {
                pixelFunc(pixels);
            }

            sw = Stopwatch.StartNew();
            for (int i = 0; i < n; i++)
            {
                arrayFunc(array);
            }
        }


        /// <summary>
        /// Writes 100 + i into every slot. The sum is computed as an int, at most 10,000,099,
        /// before conversion to double.
        /// </summary>
        public double AssignTest(double[] pixels)
        {
            for (int i = 0; i < NmrPixel; i++)
            {
                pixels[i] = 100 + i;
            }

            return 0.0;
        }

        public double AssignTest(PixelArray pixels)
        {
            for (int i = 0; i < NmrPixel; i++)
            {
                pixels[i] = 100 + i;
            }

            return 0.0;
        }

        /// <summary>
        /// Returns the sum of all values. After AssignTest has run, the values are 100 to
        /// 10,000,099, so the sum is 50,000,995,000,000. That integer is far below 2^53, so the
        /// double sum is exact.
        /// </summary>
        public double ReadTest(double[] pixels)
        {
            double total = 0.0;
            for (int i = 0; i < NmrPixel; i++)
            {
                total += pixels[i];
            }

            return total;
        }

        public double ReadTest(PixelArray pixels)
        {
            double total = 0.0;
            for (int i = 0; i < NmrPixel; i++)
            {
                total += pixels[i];
            }

            return total;
        }

        /// <summary>
        /// Fills a new array with 0, 1, 2 and so on up to NmrPixel - 1.
        /// </summary>
        public double[] CreatePixels()
        {
            double[] pixels = new double[NmrPixel];
            for (int i = 0; i < NmrPixel; i++)
            {
                pixels[i] = i;
            }

            return pixels;
        }
    }
}
