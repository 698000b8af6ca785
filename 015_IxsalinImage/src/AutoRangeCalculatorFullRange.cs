/*
 * Stretches over the histogram's whole data span: black is its start, white its end and gray the
 * midpoint. Null stats restore the defaults.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {
    public class AutoRangeCalculatorFullRange : AutoRangeCalculatorBase, IAutoRangeCalculatorEditor {
        #region IAutoRangeCalculator Members
       
        public void Calculate(IStats stats, IHistogram histogram) {
            if (stats == null) {
                SetToDefaults();
                return;
            }
            Set(histogram.StartOfData, histogram.EndOfData, true);
            FireUpdated();
        }

        #endregion
    }
}
