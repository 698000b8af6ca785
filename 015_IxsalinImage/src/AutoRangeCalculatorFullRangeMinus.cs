/*
 * Works like the full-range stretch but ignores the darkest and brightest 0.001% of pixels at each
 * end.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {
    public class AutoRangeCalculatorFullRangeMinus : AutoRangeCalculatorBase, IAutoRangeCalculatorEditor {
        #region IAutoRangeCalculator Members
       
        public void Calculate(IStats stats, IHistogram histogram) {
            if (stats == null) {
                SetToDefaults();
                return;
            }

            // The number of pixels ignored at each end, e.g. 1,000,000 pixels gives 10.
            int numberExcluded = Equation.ClosestInt(0.00001 * stats.Count);
            
            int black = 0;
            int white = 0;
            int nBuckets = histogram.Buckets.Length;

            int n = 0;
            // Sums buckets upward until the count passes the ignored number; black becomes the
            // lower edge of that bucket. If the count is never passed, black stays 0.
            for (int i = 0; i < nBuckets; ++i) {
                n += histogram.Buckets[i];
                if (n > numberExcluded) {
                    black = histogram.BucketSize * i;
                    break;
                }
            }

            n = 0;
            // The same walk downward from the top bucket. White is that bucket's lower edge, not
            // its upper edge.
            for (int i = nBuckets - 1; i >= 0; --i) {
                n += histogram.Buckets[i];
                if (n > numberExcluded) {
                    white = histogram.BucketSize * i;
                    break;
                }
            }

            Set(black, white, true);
            FireUpdated();

        }

        #endregion
    }
}
