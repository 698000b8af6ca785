using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A plain copy of a set of <see cref="IImageStackingStats"/>, used to hand the stacking thread's statistics to other threads.
    /// </summary>
    public class ImageStackingStatsBasic : BaseSimpleUpdatable, IImageStackingStats
    {
        #region Data

        private Int32 nImage;
        private TimeSpan totalStackingTime;
        private Int32 nRejected;
        private Int32 nNotStacked;
        #endregion

        #region Constructor

        public ImageStackingStatsBasic()
        {
            this.nImage = 0;
            this.totalStackingTime = TimeSpan.Zero;
            this.nRejected = 0;
            this.nNotStacked = 0;
        }
        #endregion

        #region Public

        /// <summary>
        /// Copies the values of the given statistics, firing Updated when any of them changed.
        /// </summary>
        /// <param name="stats">The statistics to copy.</param>
        public void Set(IImageStackingStats stats)
        {
            if (stats == null)
            {
                return;
            }

            bool changed = false;
            this.CheckUpdateStruct(ref changed, ref this.nImage, stats.NmrImages);
            this.CheckUpdateStruct(ref changed, ref this.nRejected, stats.NmrRejected);
            this.CheckUpdateStruct(ref changed, ref this.nNotStacked, stats.NmrNotStacked);
            if (this.totalStackingTime != stats.TotalStackTime)
            {
                this.totalStackingTime = stats.TotalStackTime;
                changed = true;
            }

            if (changed)
            {
                FireUpdated();
            }
        }
        #endregion

        #region IImageStackingStats

        public int NmrImages
        {
            get { return this.nImage; }
        }

        public TimeSpan TotalStackTime
        {
            get { return this.totalStackingTime; }
        }

        public int NmrRejected
        {
            get { return this.nRejected; }
        }

        public int NmrNotStacked
        {
            get { return this.nNotStacked; }
        }
        #endregion
    }
}
