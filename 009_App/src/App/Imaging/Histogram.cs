using System;

namespace App.Imaging
{
    /// <summary>
    /// Represents a histogram containing a certain number of bin size bins.
    /// </summary>
    /// <remarks>
    /// This type holds statistical data relating to a set of doubles. The
    /// data is held in bins, the size of which is defined using the BinSize
    /// property.
    /// </remarks>
    public partial class Histogram : IFrameInfo
    {
        /// <summary>
        /// Creates a <see cref="Histogram"/>.
        /// </summary>
        /// <param name="binSize"></param>
        public Histogram(int binSize = 8)
        {
            this.isReady = false;
            this.binSize = 0;
            this.SetBinSize(binSize);
        }
        // See inherited interface documentation.
        public event EventHandler BinsChanged;
        // See inherited interface documentation.
        public bool IsReady
        {
            get
            {
                return this.isReady;
            }
        }
        // See inherited interface documentation.
        public int BinSize
        {
            get
            {
                return this.binSize;
            }
            set
            {
                this.SetBinSize(value);
            }
        }
        // See inherited interface documentation.
        public int[] Bins
        {
            get
            {
                return this.bins;
            }
        }
        // See inherited interface documentation.
        public int FirstNonZero
        {
            get
            {
                if (!this.firstNonZero.HasValue)
                {
                    this.firstNonZero = 0;
                    for (int index = 0; index < this.bins.Length; index++)
                    {
                        if (this.bins[index] != 0)
                        {
                            this.firstNonZero = index * this.binSize;
                            break;
                        }
                    }
                }

                return this.firstNonZero.Value;
            }
        }
        // See inherited interface documentation.
        public int LastNonZero
        {
            get
            {
                if (!this.lastNonZero.HasValue)
                {
                    this.lastNonZero = 0;
                    for (int index = this.bins.Length - 1; index >= 0; index--)
                    {
                        if (this.bins[index] != 0)
                        {
                            this.lastNonZero = index * this.binSize;
                            break;
                        }
                    }
                }

                return this.lastNonZero.Value;
            }
        }
        /// <summary>
        /// Gets a <see cref="Histogram"/> with the default bin size (8).
        /// </summary>
        public static IFrameInfo Default
        {
            get
            {
                return new Histogram(8);
            }
        }

        #region Private fields

        private bool isReady;
        private int binSize;
        private int[] bins;
        private int? firstNonZero;
        private int? lastNonZero;
        private int? cachedLow;
        private int? cachedHigh;

        #endregion
    }
}
