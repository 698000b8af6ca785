/*
 * Offers three ways to report progress. Progress and ThreadSafeProgress push a running flag and a
 * percent into two smart handlers that listeners can read or watch. ProgressHolder re-points its
 * two handlers at those of another IProgress, or clears them. ProgressThreadInfo keeps separate
 * copies of progress for a writing thread and a reading thread, and the reader copies them across
 * by calling Cycle.
 */
namespace Ixsalin.Core
{
    public class Progress : IProgress
    {
        public Progress()
        {
            isRunning = new SmartHandler<bool>();
            progressPercent = new SmartHandler<double>();
        }

        /// <summary>
        /// IsRunning is set before the percent, so a listener on IsRunning still sees the old
        /// percent when it is notified.
        /// </summary>
        public void Start(double percent = 0.0)
        {
            isRunning.Value = true;
            progressPercent.Value = percent;
        }

        public void UpdatePercent(double percent)
        {
            progressPercent.Value = percent;
        }

        /// <summary>
        /// Turns i of n into a percent, e.g. i = 3, n = 12 gives 25. The division is in double, so
        /// n = 0 gives Infinity, or NaN when i is also 0, rather than an exception.
        /// </summary>
        public void UpdatePercent(int i, int n)
        {
            progressPercent.Value = 100 * ((double)i / n);
        }

        /// <summary>
        /// Cancel resets the percent to 0, while Complete below sets it to 100. Both clear
        /// IsRunning first.
        /// </summary>
        public void Cancel()
        {
            isRunning.Value = false;
            progressPercent.Value = 0;
        }

        public void Complete()
        {
            isRunning.Value = false;
            progressPercent.Value = 100;
        }

        private SmartHandler<bool> isRunning;
        public ISmartHandler<bool> IsRunning
        {
            get { return this.isRunning; }
        }

        private SmartHandler<double> progressPercent;
        public ISmartHandler<double> ProgressPercent
        {
            get { return this.progressPercent; }
        }
    }

    public class ThreadSafeProgress : IProgress
    {
        /// <summary>
        /// Both handlers share the same timing helper that is passed in.
        /// </summary>
        public ThreadSafeProgress(ITimingHelper timing)
        {
            isRunning = new ThreadSafeSmartHandler<bool>(timing);
            progressPercent = new ThreadSafeSmartHandler<double>(timing);
        }

        public void Start(double percent = 0.0)
        {
            isRunning.Value = true;
            progressPercent.Value = percent;
        }

        public void UpdatePercent(double percent)
        {
            progressPercent.Value = percent;
        }

        public void UpdatePercent(int i, int n)
        {
            progressPercent.Value = 100 * ((double)i / n);
        }

        /// <summary>
        /// A long overload, e.g. 1 of 4 gives 25. Only this class has it.
        /// </summary>
        public void UpdatePercent(long i, long n)
        {
            progressPercent.Value = 100 * ((double)i / n);
        }

        public void Cancel()
        {
            isRunning.Value = false;
            progressPercent.Value = 0;
        }

        public void Complete()
        {
            isRunning.Value = false;
            progressPercent.Value = 100;
        }

        private ThreadSafeSmartHandler<bool> isRunning;
        public ISmartHandler<bool> IsRunning
        {
            get { return this.isRunning; }
        }

        private ThreadSafeSmartHandler<double> progressPercent;
        public ISmartHandler<double> ProgressPercent
        {
            get { return this.progressPercent; }
        }
    }
    /// <summary>
    /// Holds various states of progress
    /// </summary>
    public class ProgressHolder : IProgress
    {
        public ProgressHolder()
        {
            isRunning = new SmartHandlerHolder<bool>();
            progressPercent = new SmartHandlerHolder<double>();
        }

        /// <summary>
        /// A null argument clears both holders. Otherwise both are pointed at the handlers of the
        /// given progress.
        /// </summary>
        public void Set(IProgress progress)
        {
            if(progress == null)
            {
                isRunning.Clear();
                progressPercent.Clear();
                return;
            }
            isRunning.SetHandler(progress.IsRunning);
            progressPercent.SetHandler(progress.ProgressPercent);
        }

        public void Clear()
        {
            Set(null);
        }

        private SmartHandlerHolder<bool> isRunning;
        public ISmartHandler<bool> IsRunning
        {
            get { return this.isRunning; }
        }

        private SmartHandlerHolder<double> progressPercent;
        public ISmartHandler<double> ProgressPercent
        {
            get { return this.progressPercent; }
        }
    }

    public static class IProgressThreadInfoExtender
    {
        /// <summary>
        /// Turns i of n into a percent before it is stored, e.g. 25 of 200 gives 12.5.
        /// </summary>
        public static void SetProgress(this IProgressThreadInfo info, int i, int n)
        {
            info.SetProgress(100 * ((double)i / n));
        }
    }

    public class ProgressThreadInfo : IProgressThreadInfo
    {
        // the reading info
        private double progress;
        // the updating info
        private double pt_Progress;
        // the last reading info
        private bool hasFinished;
        // the work thread info
        private bool pt_hasFinished;

        // this stops from being recorded.

        private bool hasBeenCancelled;

        /// <summary>
        /// All fields start at zero or false, so Cycle before any update reads 0 progress and not
        /// finished.
        /// </summary>
        public ProgressThreadInfo()
        {
            this.progress = 0;
            this.pt_Progress = 0;
            this.hasFinished = false;
            this.pt_hasFinished = false;
            this.hasBeenCancelled = false;
        }

        /// <summary>
        /// Caches the Values.
        /// </summary>
        public void Cycle()
        {
            // The finished flag is copied first. Once the worker has finished, the read progress
            // is forced to 100, whatever value the worker last wrote.
            this.hasFinished = pt_hasFinished;

            if(this.hasFinished)
            {
                this.progress = 100;
                return;
            }
            // Copies the worker's latest percent into the value that Progress returns.
            System.Threading.Interlocked.Exchange(ref this.progress, this.pt_Progress);
        }

        public void Cancel()
        {
            // Only sets the flag that HasBeenCancelled reads. Nothing else in this class acts on
            // it.
            this.hasBeenCancelled = true;
        }

        public void SetProgress(double percent)
        {
            // Writes only the worker-side copy. Progress does not change until the next Cycle.
            this.pt_Progress = percent;
        }

        public void SetFinished()
        {
            this.pt_hasFinished = true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has been requested to cancel.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has been cancelled; otherwise, <c>false</c>.
        /// </value>
        public bool HasBeenCancelled
        {
            get { return this.hasBeenCancelled; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is finished.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is finished; otherwise, <c>false</c>.
        /// </value>
        public bool IsFinished
        {
            get { return this.hasFinished; }
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public double Progress
        {
            get { return this.progress; }
        }
    }
}
