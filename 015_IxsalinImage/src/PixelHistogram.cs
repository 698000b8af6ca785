/*
 * Builds a histogram of 16-bit pixel values by grouping the per-value counts from an IPixelStats
 * into buckets of BucketSize values. The default size is 8, giving 8192 buckets. Calculate hands
 * the stats' PixelValues table to a native routine, which fills new buckets and reports the start
 * and end of the data and whether the result is valid. The accessors call Calculate first. The
 * most populated bucket is found and cached on first request. Clear drops the buckets so IsEmpty
 * becomes true, and CopyFrom takes over another histogram's buckets and cached results.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PixelHistogram : BaseSimpleUpdatable, Ixsalin.Core.IHistogram
    {
        /// <summary>
        /// Static and mutable; each constructor reads it once, so a change affects only histograms
        /// created afterwards.
        /// </summary>
        public static int DefaultBucketSize = 8;

        private int[] buckets;
        private bool isValid;
        private bool hasCalculated;
        private int startOfData;
        private int endOfData;

        private bool hasMaxBucket;
        private int iMaxBucket;
        private int maxBucketValue;

        /// <summary>
        /// Supplies the per-value counts that Calculate buckets.
        /// </summary>
        private IPixelStats pixelStats;

        public PixelHistogram(IPixelStats pixelStats)
        {
            this.pixelStats = pixelStats;
            this.BucketSize = DefaultBucketSize;
            this.Clear();
        }
        public PixelHistogram(PixelHistogram histogram, IPixelStats pixelStats)
        {
            this.pixelStats = pixelStats;
            this.BucketSize = DefaultBucketSize;
            this.CopyFrom(histogram, pixelStats);
        }

        public void CopyFrom(PixelHistogram histogram, IPixelStats pixelStats)
        {
            this.pixelStats = pixelStats;
            if (histogram.buckets == null)
            {
                this.Clear();
                return;
            }
            if (this.buckets == null)
            {
                // Sized from this histogram's BucketSize; the source must have at least this many
                // buckets, since the loop indexes its array up to this length.
                this.buckets = new int[65536 / this.BucketSize];
            }
            int max = this.buckets.Length;
            for (var i = 0; i < max; i++)
            {
                this.buckets[i] = histogram.buckets[i];
            }
            // Flags and the cached max bucket are copied unchanged, so the copy reports what the
            // source had calculated.
            this.isValid = histogram.isValid;
            this.hasCalculated = histogram.hasCalculated;
            this.startOfData = histogram.startOfData;
            this.endOfData = histogram.endOfData;
            this.hasMaxBucket = histogram.hasMaxBucket;
            this.iMaxBucket = histogram.iMaxBucket;
            this.maxBucketValue = histogram.maxBucketValue;
        }
        /// <summary>
        /// Setting buckets to null makes IsEmpty true, which is what BasePixelList checks before
        /// recalculating.
        /// </summary>
        public void Clear()
        {
            if (this.hasCalculated && this.pixelStats != null)
            {
                var temp = this.pixelStats.PixelValues[0];
            }
            this.isValid = false;
            this.hasCalculated = false;
            this.startOfData = 0;
            this.endOfData = 0;
            this.hasMaxBucket = false;
            this.iMaxBucket = 0;
            this.maxBucketValue = 0;
            this.buckets = null;
        }

        public unsafe void Calculate()
        {
            // Returns early only when hasCalculated is true, a flag this class sets only by
            // copying it in CopyFrom.
            if (this.hasCalculated)
            {
                return;
            }
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.PixelHistogramCalculate, () =>
            {
                // 65536 values over the default BucketSize of 8 gives 8192 buckets.
                int bucketCount = (1 << 16) / this.BucketSize;
                if (this.buckets == null)
                {
                    this.buckets = new int[bucketCount];
                }
                // The native call fills a fresh array, which then replaces buckets, so an array
                // obtained earlier from Buckets keeps its old counts.
                var destBuckets = new int[bucketCount];
                var pixelValues = this.pixelStats.PixelValues;

                var sourceCount = pixelValues.Length;
                using (var sourcePointer = new Ixsalin.Core.SafeIntPointer(pixelValues))
                {
                    using (var destPointer = new Ixsalin.Core.SafeIntPointer(destBuckets))
                    {
                        // startOfData, endOfData and isValid are written by the native routine
                        // through ref.
                        RenbeLorWrapper.IxsalinFastPixelHistogramCalculate(
                            bucketCount,
                            this.BucketSize,
                            sourcePointer.Pointer,
                            destPointer.Pointer,
                            ref this.startOfData,
                            ref this.endOfData,
                            ref this.isValid
                            );
                    }
                }
                this.buckets = destBuckets;
            });
            // Listeners are notified after every run that was not skipped by the early return.
            this.FireUpdated();
        }

        public bool IsEmpty
        {
            get
            {
                return this.buckets == null;
            }
        }
        public bool IsValid
        {
            get
            {
                this.Calculate();
                return this.isValid;
            }
        }
        public int BucketSize
        {
            get;
            private set;
        }
        public int[] Buckets
        {
            get
            {
                this.Calculate();
                return this.buckets;
            }
        }
        public int StartOfData
        {
            get
            {
                this.Calculate();
                return this.startOfData;
            }
        }
        public int EndOfData
        {
            get
            {
                this.Calculate();
                return this.endOfData;
            }
        }

        public int MaxBucket()
        {
            int value;
            return this.MaxBucket(out value);
        }
        public int MaxBucket(out int value)
        {
            this.CalcMaxBucket();
            value = this.maxBucketValue;
            return this.iMaxBucket;
        }

        public int MaxBucketValue()
        {
            int i;
            return this.MaxBucketValue(out i);
        }
        public int MaxBucketValue(out int iMax)
        {
            this.CalcMaxBucket();
            iMax = this.iMaxBucket;
            return this.maxBucketValue;
        }

        /// <summary>
        /// A linear scan keeps the first bucket with the highest count, because only a strictly
        /// greater count replaces it: counts 3, 7, 7 give index 1 and value 7. maxBucketValue
        /// starts from its cleared value 0, so an all-zero histogram reports bucket 0 with value 0.
        /// </summary>
        private void CalcMaxBucket()
        {
            if (this.hasMaxBucket)
            {
                return;
            }
            this.Calculate();
            var maxBuckets = this.buckets.Length;
            for (int i = 0; i < maxBuckets; i++)
            {
                var curVal = this.buckets[i];
                if (curVal > this.maxBucketValue)
                {
                    this.iMaxBucket = i;
                    this.maxBucketValue = curVal;
                }
            }
            this.hasMaxBucket = true;
        }

        public IPixelStats PixelStats
        {
            get
            {
                return this.pixelStats;
            }
        }
    }
}
