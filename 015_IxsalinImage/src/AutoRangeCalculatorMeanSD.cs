/*
 * Sets black and white at the mean minus and plus NmrSD standard deviations, with gray midway.
 * When BoundToRange is on, both are clipped to the histogram's data span. The last stats and
 * histogram are kept, so changing NmrSD or BoundToRange recalculates through the listeners with no
 * new data.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class AutoRangeCalculatorMeanSD : AutoRangeCalculatorBase, IAutoRangeCalculatorMeanSD, IAutoRangeCalculatorEditor {

        public const double NmrSDMinDefault = 0.1;
        public const double NmrSDMaxDefault = 10;
        public const double NmrSDValueDefault = 2.5;
        public const double NmrSDIncDefault = 0.1;
        public const bool BoundToRangeDefault = true;

        private IStats stats;
        private IHistogram histogram;

        public AutoRangeCalculatorMeanSD() {
            NmrSD = SmartRangeDouble.CreateLinear(NmrSDMinDefault, NmrSDMaxDefault, NmrSDValueDefault, NmrSDIncDefault);
            BoundToRange = new SmartHandler<bool>(BoundToRangeDefault);
            AddListen(NmrSD.Value, Calculate, false);
            AddListen(BoundToRange, Calculate, false);
        }

        public void Calculate(IStats stats, IHistogram histogram) {
            this.stats = stats;
            this.histogram = histogram;
            Calculate();
        }

        private void Calculate() {
            if (stats == null) {
                SetToDefaults();
                return;
            }
            
            double mean = stats.Mean;
            // Example: mean 1000, SD 200 and NmrSD 2.5 give 500..1500.
            double nsdValue = stats.SD * NmrSD.Value.Value;
            double lowValue = mean - nsdValue;
            double highValue = mean + nsdValue;

            // Only in this branch is the histogram read, to pull the levels inside its data span.
            if (BoundToRange.Value) {                
                if (lowValue < histogram.StartOfData) {
                    lowValue = histogram.StartOfData;
                }
                if (highValue > histogram.EndOfData) {
                    highValue = histogram.EndOfData;
                }
            }

            Set(lowValue, highValue, true);
            FireUpdated();
        }

        public ISmartRangeDouble NmrSD { get; private set; }
        public ISetableSmartHandler<bool> BoundToRange { get; private set; }

    }
}
