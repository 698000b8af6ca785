/*
 * Runs an IPixelSetter over a double array in parallel. PixelSetterInfo binds the setter to one
 * index range of a shared source and result, and PixelSetterInfoList cuts the source into such
 * ranges. PixelSetterThreadManager keeps one long-lived worker thread per processor and hands the
 * ranges out in batches, waiting for each batch to finish before starting the next.
 * PixelStretcherInfo is a separate holder of black, white and gray levels.
 */
using System;
using System.Linq;
using Ixsalin.Core;


namespace Ixsalin.Image
{
    /// <summary>
    /// One unit of work: Perform runs the setter over original from start up to end and writes into
    /// Result. Ranges built by PixelSetterInfoList meet end to start, so end is exclusive.
    /// </summary>
    public class PixelSetterInfo : IPixelSetterPerformer
    {
        IPixelSetter pixelSetter;
        int start;
        int end;
        double[] original;
        public PixelSetterInfo(IPixelSetter pixelSetter, int start, int end, double[] original, double[] result)
        {
            this.pixelSetter = pixelSetter;
            this.start = start;
            this.end = end;
            this.original = original;
            Result = result;
        }

        public void Perform()
        {
            this.pixelSetter.PerformPixelSetter(original, start, end, Result);
        }

        public double[] Result { get; private set; }

    }


    /// <summary>
    /// List of PixelSetterInfo units, exposed through Performers.
    /// </summary>
    public class PixelSetterInfoList : IPixelSetterPerformerList
    {
        private PublicArray<IPixelSetterPerformer, PixelSetterInfo> infos;
        public PixelSetterInfoList(int nPixel)
        {
            infos = new PublicArray<IPixelSetterPerformer, PixelSetterInfo>(null);
        }

        /// <summary>
        /// Whole-array unit with its own result array of the same length.
        /// </summary>
        public IPixelSetterPerformer Add(IPixelSetter pixelSetter, double[] original)
        {
            return infos.Add(new PixelSetterInfo(pixelSetter, 0, original.Length, original, new double[original.Length]));
        }

        public IPixelSetterPerformer Add(IPixelSetter pixelSetter, int start, int end, double[] original, double[] result)
        {
            return infos.Add(new PixelSetterInfo(pixelSetter, start, end, original, result));
        }

        /// <summary>
        /// Allocates a new result and splits the work into one range per processor, as reported by
        /// ProcessorHelper.NmrProcessor.
        /// </summary>
        public static IPixelSetterPerformerList CreateList(IPixelSetter pixelSetter, double[] original, out double[] result)
        {
            result = new double[original.Length];

            return CreateList(pixelSetter, ProcessorHelper.NmrProcessor, original, ref result);
        }

        /// <summary>
        /// Same split, but the results land in the array the caller passes in.
        /// </summary>
        public static IPixelSetterPerformerList CreateListRef(IPixelSetter pixelSetter, double[] original, ref double[] result)
        {
            return CreateList(pixelSetter, ProcessorHelper.NmrProcessor, original, ref result);
        }

        /// <summary>
        /// Cuts original into n ranges of floor(length / n) values, with the last range taking the
        /// remainder. For length 10 and n 3 the ranges are 0 to 3, 3 to 6 and 6 to 10. All ranges
        /// share original and result and do not overlap. If n exceeds the length, the increment is
        /// 0, so the first n - 1 ranges are empty and the last covers everything.
        /// </summary>
        public static IPixelSetterPerformerList CreateList(IPixelSetter pixelSetter, int n, double[] original, ref double[] result)
        {
            int increment = (int)((double)original.Length / (double)n);

            var info = new PixelSetterInfoList(original.Length);

            int start = 0;
            for (int i = 0; i < n - 1; i++)
            {
                int end = start + increment;
                info.Add(pixelSetter, start, end, original, result);
                start = end;
            }

            // Do the last section
            info.Add(pixelSetter, start, original.Length, original, result);

            return info;
        }
        public IArray<IPixelSetterPerformer> Performers
        {
            get { return infos; }
        }
    }

    /// <summary>
    /// Keeps one worker per processor, created and started in the constructor, and reuses them for
    /// every Perform call until Shutdown.
    /// </summary>
    public class PixelSetterThreadManager : IPixelSetterThreadManager
    {
        private SimpleArray<PixelSetterThread> threads;

        public PixelSetterThreadManager()
        {
            threads = new SimpleArray<PixelSetterThread>(); ;
            for (int i = 0; i < ProcessorHelper.NmrProcessor; i++)
            {
                threads.Add(new PixelSetterThread(), true);
            }
        }
        /// <summary>
        /// Signals each worker to leave its loop; it does not wait for the threads to exit.
        /// </summary>
        public void Shutdown()
        {
            foreach (var thread in threads)
            {
                thread.Shutdown();
            }
        }

        /// <summary>
        /// Runs every performer, threads.Count at a time, and each batch must finish before the
        /// next begins. With 4 threads and 10 performers the batches are 0 to 3, 4 to 7 and 8 to 9.
        /// </summary>
        public void Perform(IPixelSetterPerformerList performers)
        {
            int i = 0, iMax = performers.Performers.Count;

            while (i < iMax)
            {
                Perform(performers, ref i);
            }
        }

        /// <summary>
        /// Hands performers from iStart onward to the workers, one each, then blocks on the
        /// finished event of each worker that was given work. iStart advances by the full thread
        /// count even for a short final batch, which still ends the outer loop.
        /// </summary>
        void Perform(IPixelSetterPerformerList performers, ref int iStart)
        {
            var list = new SimpleArray<System.Threading.ManualResetEvent>();

            // Start total of n processors
            int n = threads.Count;
            for (int i = 0; i < n; i++)
            {
                int iP = i + iStart;
                if (iP >= performers.Performers.Count)
                {
                    break;
                }

                // Set resets the worker's finished event before waking it, so the event collected
                // next belongs to this batch.
                threads[i].Set(performers.Performers[iP]);
                list.Add(threads[i].FinishedEvent, true);
            }

            iStart += n;

            // Wait for them all to finish
            foreach (var finishedEvent in list)
            {
                finishedEvent.WaitOne();
            }
        }

        /// <summary>
        /// Worker that owns its own thread. Set hands it one performer and wakes it through
        /// startEvent, and the worker signals finishedEvent when done.
        /// </summary>
        private class PixelSetterThread
        {
            private bool isRunning;
            private System.Threading.Thread thread;

            private System.Threading.AutoResetEvent startEvent;
            private System.Threading.ManualResetEvent finishedEvent;
            private object padlock;

            private IPixelSetterPerformer pixelSetterPerformer;

            public PixelSetterThread()
            {
                padlock = new object();
                startEvent = new System.Threading.AutoResetEvent(false);
                finishedEvent = new System.Threading.ManualResetEvent(false);

                var threadStart = new System.Threading.ThreadStart(PT_Run);
                thread = new System.Threading.Thread(threadStart);
                this.isRunning = true;
                thread.Start();
            }

            public void Shutdown()
            {
                this.isRunning = false;
                startEvent.Set();
            }

            /// <summary>
            /// finishedEvent is reset before startEvent is set. In the other order the worker could
            /// finish and signal before the reset, and the reset would then leave the waiter in
            /// Perform blocked.
            /// </summary>
            public void Set(IPixelSetterPerformer performer)
            {
                lock (padlock)
                {
                    pixelSetterPerformer = performer;
                }
                finishedEvent.Reset();
                startEvent.Set();
            }

            /// <summary>
            /// Waits on the auto-reset start event, which releases one wait per Set and rearms
            /// itself.
            /// </summary>
            private void PT_Run()
            {
                while (this.isRunning)
                {
                    if (startEvent.WaitOne())
                    {
                        // Shutdown clears isRunning and then sets startEvent, so a woken worker
                        // checks the flag here and exits instead of running work.
                        if (!isRunning)
                        {
                            return;
                        }

                        IPixelSetterPerformer performer = null;
                        // The performer is taken and cleared under the lock so it runs only once.
                        // A wake with no performer leaves finishedEvent untouched.
                        lock (padlock)
                        {
                            performer = pixelSetterPerformer;
                            pixelSetterPerformer = null;
                        }

                        if (performer != null)
                        {
                            try
                            {
                                performer.Perform();
                            }
                            catch (Exception ex)
                            {
                                // Exceptions are reported to CrashReporter and swallowed, so
                                // finishedEvent is still set below and Perform is not left waiting
                                // on a failed unit.
                                CrashReporter.WriteException("PixelSetterThreadManager-PixelSetterThread", ex);
                            }
                            finishedEvent.Set();
                        }
                    }
                }
            }

            public System.Threading.ManualResetEvent FinishedEvent
            {
                get { return finishedEvent; }
            }
        }
    }

    /// <summary>
    /// Holds black, white and gray levels as plain ints. They are copied from another info, read
    /// from a stretcher or given directly, and the parameterless form sets all three to 0.
    /// </summary>
    public class PixelStretcherInfo : IPixelStretcherInfo
    {
        public PixelStretcherInfo(IPixelStretcherInfo info)
            : this(info.Black, info.White, info.Gray)
        { }
        /// <summary>
        /// Each level is read through two nested Value properties of the stretcher.
        /// </summary>
        public PixelStretcherInfo(IPixelStretcher pixelStretcher)
            : this(pixelStretcher.Black.Value.Value, pixelStretcher.White.Value.Value, pixelStretcher.Gray.Value.Value)
        { }
        public PixelStretcherInfo(int black, int white, int gray)
        {
            Black = black;
            White = white;
            Gray = gray;
        }

        public PixelStretcherInfo()
            : this(0, 0, 0)
        { }

        /// <summary>
        /// Overwrites all three levels from another source.
        /// </summary>
        public void SetFrom(IPixelStretcherInfo pixelStretcher)
        {
            Black = pixelStretcher.Black;
            White = pixelStretcher.White;
            Gray = pixelStretcher.Gray;
        }

        public void SetFrom(IPixelStretcherEditor pixelStretcher)
        {
            Black = pixelStretcher.Black.Value.Value;
            White = pixelStretcher.White.Value.Value;
            Gray = pixelStretcher.Gray.Value.Value;
        }

        public int Black { get; private set; }
        public int White { get; private set; }
        public int Gray { get; private set; }
    }
}
