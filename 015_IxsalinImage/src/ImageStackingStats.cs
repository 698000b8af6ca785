/*
 * Counts stacked, rejected and not-stacked frames and the total exposure time of the stack,
 * raising Updated on each change. In continuous mode the frame count simply grows. In limited mode
 * a fixed-size array of exposure times acts as a rolling window, so the count and total cover only
 * the last nStack frames.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageStackingStats : BaseSimpleUpdatable, IImageStackingStats
    {
        #region Data

        private Int32 nImage;
        private TimeSpan totalStackingTime;
        /// <summary>
        /// Starts continuous; the times array exists only once SetLimit has been called.
        /// </summary>
        private Boolean isContinuous;
        private LimitedArray<TimeSpan> times;
        private Int32 nRejected;
        private Int32 nNotStacked;
        #endregion

        #region Constructor

        public ImageStackingStats()
        {
            this.isContinuous = true;
            this.Reset();
        }
        #endregion

        #region Public

        /// <summary>
        /// Clears the counters and the window contents but keeps the mode and window size.
        /// </summary>
        public void Reset()
        {
            this.nImage = 0;
            this.totalStackingTime = TimeSpan.Zero;
            this.nRejected = 0;
            this.nNotStacked = 0;
            if (this.times != null)
            {
                this.times.Clear();
            }
            FireUpdated();
        }

        public void SetContinuous(Boolean isContinuous, Boolean andReset)
        {
            this.isContinuous = isContinuous;
            if(andReset)
            {
                Reset();
            }
        }

        /// <summary>
        /// Keeps the existing window when it is already limited to the same size. Otherwise it
        /// switches to limited mode with a new, empty array of that size.
        /// </summary>
        public void SetLimit(Int32 nStack, Boolean andReset)
        {
            if (!this.isContinuous && this.times.Limit == nStack)
            {
                if (andReset)
                {
                    Reset();
                }
                return;
            }

            this.isContinuous = false;
            this.times = new LimitedArray<TimeSpan>(nStack);
            if (andReset)
            {
                Reset();
            }
        }

        public void Update(TimeSpan time)
        {
            if (this.isContinuous)
            {
                this.nImage++;
            }
            else
            {
                bool arrayFull;
                TimeSpan outTime;
                // When Add reports the array was full, the displaced time is returned and
                // subtracted. With a window of 3 holding 10 s each (total 30 s), adding 20 s gives
                // 30 − 10 + 20 = 40 s over 3 frames.
                this.times.Add(time, out arrayFull, out outTime);
                if (arrayFull)
                {
                    this.totalStackingTime -= outTime;
                }
            }
            this.totalStackingTime += time;

            FireUpdated();
        }

        public void Remove(TimeSpan time)
        {
            if (this.isContinuous)
            {
                this.nImage--;
            }
            else
            {
                // In limited mode the last entry is dropped only if there is one, but the given
                // time is subtracted from the total either way.
                if (this.times.Count > 0)
                {
                    this.times.RemoveLast(true);
                }
            }
            this.totalStackingTime -= time;

            FireUpdated();
            FireUpdated();
        }

        public void AddRejection()
        {
            this.nRejected++;
            FireUpdated();
        }

        public void AddNotStacked()
        {
            this.nNotStacked++;
            FireUpdated();
        }

        #endregion

        #region IImageStackingStats

        public int NmrImages
        {
            get
            {
                // Limited mode counts the window's entries, so the figure stops at nStack.
                return this.isContinuous ? this.nImage : this.times.Count;
            }
        }

        public TimeSpan TotalStackTime
        {
            get
            {
                return totalStackingTime;
            }
        }

        public int NmrRejected
        {
            get
            {
                return this.nRejected;
            }
        }

        public int NmrNotStacked
        {
            get
            {
                return this.nNotStacked;
            }
        }
        #endregion
    }
}
