/*
 * Runs an IPixelSetter over a width by height image on a reusable ThreadPoolHelper. Each Perform
 * call splits the nPixel indices into one range per processor and queues one calculation per
 * range. Each calculation writes its own slice of a shared new result array; the helper is then
 * run and the result returned. The double and ushort forms differ only in element type.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PixelSetterPerformer2 : IPixelSetterPerformer2
    {
        private ThreadPoolHelper threadPoolHelper;

        public PixelSetterPerformer2()
        {
            this.threadPoolHelper = new ThreadPoolHelper(true);
        }

        public double[] Perform(double[] original, int width, int height, IPixelSetter pixelSetter)
        {
            // One helper instance serves every call, so it is reset before new calculations are
            // queued.
            threadPoolHelper.Reset();

            var nPixel = width * height;
            var n = ProcessorHelper.NmrProcessor;

            // For a 10 by 10 image on 8 processors the increment is 12: seven ranges of 12 cover 0
            // to 84, and the last covers 84 to 100.
            int increment = (int)((double)nPixel / (double)n);

            var results = new double[nPixel];

            int start = 0;
            for (int i = 0; i < n - 1; i++)
            {
                int end = start + increment;

                var performer = new Performer(original, start, end, pixelSetter, results);
                threadPoolHelper.AddCalculation(performer);

                start = end;
            }

            // Do the last section
            var finalPerformer = new Performer(original, start, nPixel, pixelSetter, results);
            threadPoolHelper.AddCalculation(finalPerformer);

            threadPoolHelper.Run();

            return results;
        }

        public ushort[] Perform(ushort[] original, int width, int height, IPixelSetter pixelSetter)
        {
            threadPoolHelper.Reset();

            var nPixel = width * height;
            var n = ProcessorHelper.NmrProcessor;

            int increment = (int)((double)nPixel / (double)n);

            var results = new ushort[nPixel];

            int start = 0;
            for (int i = 0; i < n - 1; i++)
            {
                int end = start + increment;

                var performer = new Performer16(original, start, end, pixelSetter, results);
                threadPoolHelper.AddCalculation(performer);

                start = end;
            }

            // Do the last section
            var finalPerformer = new Performer16(original, start, nPixel, pixelSetter, results);
            threadPoolHelper.AddCalculation(finalPerformer);

            threadPoolHelper.Run();

            return results;
        }

        /// <summary>
        /// Adapts one range of a double image to ICalculation. Calculate passes the range and the
        /// shared result to the setter.
        /// </summary>
        class Performer : ICalculation
        {
            private double[] original;
            private int start;
            private int end;
            private IPixelSetter pixelSetter;
            private double[] result;

            public Performer(double[] original, int start, int end, IPixelSetter pixelSetter, double[] result)
            {
                this.original = original;
                this.start = start;
                this.end = end;
                this.pixelSetter = pixelSetter;
                this.result = result;
            }

            public void Calculate()
            {
                pixelSetter.PerformPixelSetter(original, start, end, result);
            }
        }

        /// <summary>
        /// Same adapter for ushort images.
        /// </summary>
        class Performer16 : ICalculation
        {
            private ushort[] original;
            private int start;
            private int end;
            private IPixelSetter pixelSetter;
            private ushort[] result;

            public Performer16(ushort[] original, int start, int end, IPixelSetter pixelSetter, ushort[] result)
            {
                this.original = original;
                this.start = start;
                this.end = end;
                this.pixelSetter = pixelSetter;
                this.result = result;
            }

            public void Calculate()
            {
                pixelSetter.PerformPixelSetter(original, start, end, result);
            }
        }
    }
}
