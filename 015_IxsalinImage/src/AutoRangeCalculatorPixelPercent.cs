/*
 * Sets black inside the dark flank of the main histogram peak and white where a set share of the
 * pixels lies above it. Both fractions are given to the constructor as percentages. Gray is placed
 * midway, and null input restores the defaults.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class AutoRangeCalculatorPixelPercent : AutoRangeCalculatorBase, IAutoRangeCalculatorEditor {

        private double blackPercent;
        private double whitePercent;

        public AutoRangeCalculatorPixelPercent(double blackPercent, double whitePercent) {
            // The percentages are stored as fractions, e.g. 5 becomes 0.05.
            this.blackPercent =  0.01 * blackPercent;
            this.whitePercent =  0.01 * whitePercent;
        }

        #region IAutoRangeCalculator Members
       
        public void Calculate(IStats stats, IHistogram histogram) {            
            if ((stats == null) || (histogram == null)) {
                SetToDefaults();
                return;
            }
            int[] buckets = histogram.Buckets;
            int bucketSize = histogram.BucketSize;
            int nBuckets = buckets.Length;
            int maxBucket = histogram.MaxBucket();
            // Fallback levels, kept when a search below finds nothing.
            BlackLevel = 0;
            WhiteLevel = (nBuckets - 1) * bucketSize;

            // Walks down from the peak to the first bucket with at most 5 pixels, then puts black
            // that fraction of the way from it to the peak. Example: bucket size 10, found 20,
            // peak 50, fraction 0.1 gives 200+0.1*300=230.
            for (int i = maxBucket - 1; i >= 0; --i) {
                if (buckets[i] <= 5) {
                    int startOfBlack = bucketSize * i;
                    int endOfBlack = bucketSize * maxBucket;
                    BlackLevel = Equation.ClosestInt(startOfBlack + (blackPercent * (endOfBlack - startOfBlack)));
                    break;
                }
            }

            // White is the lower edge of the first bucket, counting down from the top, at which
            // more than this many pixels have been summed.
            int whiteLimit = Equation.ClosestInt(stats.Count * whitePercent);
            int pixelCount = 0;
            for (int i = nBuckets - 1; i >= 0; --i) {
                pixelCount += buckets[i];
                if (pixelCount > whiteLimit) {
                    WhiteLevel = i * bucketSize;
                    break;
                }
            }

            // Keeps white above black, so the stretch never has zero or negative width.
            if (WhiteLevel <= BlackLevel) {
                WhiteLevel = BlackLevel + 10;
            }

            // calculate grey level
            GrayLevel = BlackLevel + ((WhiteLevel - BlackLevel) * 0.5);
            FireUpdated();
        }
        #endregion
    }
}
