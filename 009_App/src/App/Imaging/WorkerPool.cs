/*
 * Starts one worker thread per recommended thread count when the pool is built. Each thread runs
 * its own work loop and has a lock, a current work item and two wait handles.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading;

namespace App.Imaging
{
    public partial class WorkerPool : IResultSink
    {
        private ExtendedList<WorkerPool.WorkerThread> workers;

        public WorkerPool()
        {
            this.workers = new ExtendedList<WorkerPool.WorkerThread>();

            // The count comes from RecommendedThreadCount, so the pool size is fixed at
            // construction, and the threads start during this loop.
            for (var threadId = 0; threadId < ScheduleContstraintsExtensionMethods.RecommendedThreadCount; threadId++)
            {
                WorkerPool.WorkerThread mThread = this.workers.Append(new WorkerPool.WorkerThread());
            }
        }

        #region Private Classes

        /// <summary>
        /// Represents a single worker thread and its wait handles.
        /// </summary>
        private partial class WorkerThread
        {
            #region Fields

            private bool autoFire;

            private Thread thread;

            private AutoResetEvent workFinished;

            private ManualResetEvent shouldPause;

            private object threadLock;

            private IResultSource currWork;

            #endregion

            public WorkerThread()
            {
                this.threadLock = new object();

                // Both wait handles and the lock are created before the thread starts, so WorkLoop
                // never sees them as null even if it runs at once.
                this.workFinished = new AutoResetEvent(false);

                this.shouldPause = new ManualResetEvent(false);

                var threadStart = new ThreadStart(this.WorkLoop);

                this.thread = new Thread(threadStart);

                this.thread.Start();
            }

            #region Properties

            /// <summary>
            /// Returns the shouldPause event, not workFinished.
            /// </summary>
            public ManualResetEvent DoneSignal
            {
                get { return this.shouldPause; }
            }
            #endregion
        }
        #endregion
    }
}
