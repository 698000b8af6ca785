using Ixsalin.Core;
namespace Ixsalin.Image {
    public class AutoRangeCalculatorFullRangeMinus : AutoRangeCalculatorBase, IAutoRangeCalculatorEditor {
        #region IAutoRangeCalculator Members
       
        public void Calculate(IStats stats, IHistogram histogram) {
            if (stats == null) {
                SetToDefaults();
                return;
            }

            int numberExcluded = Equation.ClosestInt(0.00001 * stats.Count);
            
            int a = 0;
            int b = 0;
            int nBuckets = histogram.Buckets.Length;

            int n = 0;
            for (int i = 0; i < nBuckets; ++i) {
                n += histogram.Buckets[i];
                if (n > numberExcluded) {
                    a = histogram.BucketSize * i;
                    break;
                }
            }

            n = 0;
            for (int i = nBuckets - 1; i >= 0; --i) {
                n += histogram.Buckets[i];
                if (n > numberExcluded) {
                    b = histogram.BucketSize * i;
                    break;
                }
            }

            Set(a, b, true);
            FireUpdated();

        }

        #endregion
    }
}
