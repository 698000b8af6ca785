/*
 * Holds a batch runner, a thread count and a list of runnables that starts empty. A nested
 * PixelBlock records a pixel array, a start and end index, and a byte array.
 */
using System.Diagnostics.Contracts;

namespace App.Imaging
{
    public class ParallelJob : IByteEncoder
    {
        private ExtendedList<IRunnable> runnables;

        private IBatchRunner runner;

        private int threadCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelJob"/> class.
        /// </summary>
        public ParallelJob(IBatchRunner threadProcessor, int threadCount)
        {
            this.runner = threadProcessor;

            this.threadCount = threadCount;

            this.runnables = new ExtendedList<IRunnable>();
        }

        private class PixelBlock : IRunnable
        {
            private int start;

            private int end;

            private double[] pixels;

            private byte[] reference;

            /// <summary>
            /// Stores the pixel array and the byte array as references, not copies.
            /// </summary>
            public PixelBlock(double[] inTarget, int inStart, int inEnd, byte[] reference)
            {
                this.pixels = inTarget;

                this.start = inStart;

                this.end = inEnd;

                this.reference = reference;
            }
        }
    }
}
