/*
 * Finds the tallest histogram bucket and walks outward from it on both sides to where that peak
 * ends. The two end buckets, times the bucket size, become black and white, with gray midway
 * between them. A null histogram restores the defaults.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class AutoRangeCalculatorMainPeak : AutoRangeCalculatorBase, IAutoRangeCalculatorEditor {

        /// <summary>
        /// A bucket below 10 pixels ends the peak. A rise of more than 100 above the lowest count
        /// seen so far counts as the start of a different peak.
        /// </summary>
        private const int BottomOfPeakValue = 10;
        private const int NextPeakValue = 100;
               

        #region IAutoRangeCalculator Members
       
        public void Calculate(IStats stats, IHistogram histogram) {
            if (histogram == null) {
                SetToDefaults();
                return;
            }

            int maxValue;
            int i = histogram.MaxBucket(out maxValue);

            int[] buckets = histogram.Buckets;
            int nBuckets = buckets.Length;
            
            // Black is found walking toward lower buckets from the peak, white walking toward
            // higher ones.
            int black = histogram.BucketSize * FindPeakEnd(maxValue, i, buckets, Iterators.BackwardLoop(i - 1, 0));
            int white = histogram.BucketSize * FindPeakEnd(maxValue, i, buckets, Iterators.ForwardLoop(i + 1, nBuckets));
            
            Set(black, white, true);
            FireUpdated();
        }

        /// <summary>
        /// Tracks the lowest count seen. A bucket under BottomOfPeakValue returns its own index,
        /// and a large rise returns the last low point. Example: a peak of 1000 followed by 800,
        /// 400, 450 (skipped) and 600 (200 over 400) returns the index of the 400 bucket.
        /// </summary>
        private static int FindPeakEnd(int maxValue, int iMaxBucket, int[] buckets, System.Collections.Generic.IEnumerable<int> iterator) {
            int iResult = iMaxBucket;
            int value = maxValue;            
            foreach (int i in iterator) {
                int newValue = buckets[i];
                if (newValue < BottomOfPeakValue) {
                    return i;
                }
                if (newValue > value) {
                    if ((newValue - value) > NextPeakValue) {
                        return iResult;
                    }
                    continue;
                }
                iResult = i;
                value = newValue;
            }
            return iResult;
        }

        #endregion
    }
}
