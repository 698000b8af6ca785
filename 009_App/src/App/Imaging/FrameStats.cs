/*
 * Tracks exposure statistics for a set of frames: a count, an exposure time and frame dimensions,
 * all behind read-only properties. A flag chooses where the count comes from, either a stored
 * value or the length of a bounded list of exposures. The constructor sets the fixed-count mode
 * before resetting the rest of the state.
 */
using System;

namespace App.Imaging
{
    // See inherited interface documentation.
    public partial class FrameStats : UpdateNotifier, IExposureInfo
    {
        /// <summary>
        /// Creates a <see cref="FrameStats"/>.
        /// </summary>
        public FrameStats()
        {
            // The flag is set before Reset runs, so the object starts in fixed-count mode.
            this.countFixed = true;
            this.Reset();
        }
        // See inherited interface documentation.
        public int Count2
        {
            get
            {
                // When the count is not fixed, Count2 reports the number of recorded exposures
                // instead of the stored count field.
                if (!this.countFixed)
                {
                    return this.exposures.Count;
                }

                return this.count;
            }
        }
        // See inherited interface documentation.
        public TimeSpan Exposure
        {
            get
            {
                return this.exposure;
            }
        }
        // See inherited interface documentation.
        public int Width3
        {
            get
            {
                return this.width;
            }
        }
        // See inherited interface documentation.
        public int Height3
        {
            get
            {
                return this.height;
            }
        }

        #region Private fields

        private int count;
        private TimeSpan exposure;
        private bool countFixed;
        private BoundedList<TimeSpan> exposures;
        private int width;
        private int height;

        #endregion
    }
}
