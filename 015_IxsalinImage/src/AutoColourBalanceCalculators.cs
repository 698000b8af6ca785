using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AutoColourBalanceCalculators
    {
        private static AutoColourBalanceCalculatorNone none = new AutoColourBalanceCalculatorNone();

        /// <summary>
        /// Gets the calculator that sets all values to zero or one
        /// </summary>
        public static IAutoColourBalanceCalculator None { get { return none; } }
        
        private static AutoColourBalanceCalculatorAdjustOffset adjustOffset = new AutoColourBalanceCalculatorAdjustOffset();

        /// <summary>
        /// Gets the calculator that sets the red and blue offsets to match the green value
        /// </summary>
        public static IAutoColourBalanceCalculator AdjustOffset { get { return adjustOffset; } }
        
        private static AutoColourBalanceCalculatorAdjustStretch adjustStretch = new AutoColourBalanceCalculatorAdjustStretch();

        /// <summary>
        /// Gets the calculator that sets the red and blue stretch to match the green value
        /// </summary>
        public static IAutoColourBalanceCalculator AdjustStretch { get { return adjustStretch; } }
    }

    /// <summary>
    /// Represents the automatic calculation of colour balance that sets all values to zero or one
    /// </summary>
    public class AutoColourBalanceCalculatorNone : ColourBalanceDetails, IAutoColourBalanceCalculator
    {
        
        #region IAutoColourBalanceCalculator Members

        public void SetFrom(IColourImage image)
        {
            this.Reset();
        }

        #endregion
    }

    /// <summary>
    /// Represents the automatic calculation of colour balance that offsets red and blue images to green
    /// </summary>
    public class AutoColourBalanceCalculatorAdjustOffset : ColourBalanceDetails, IAutoColourBalanceCalculator
    {
        
        #region IAutoColourBalanceCalculator Members

        public void SetFrom(IColourImage image)
        {
            if (image == null)
            {
                return;
            }

            IHistogram histogramRed = image.RedPixels.Histogram;
            IHistogram histogramBlue = image.BluePixels.Histogram;
            IHistogram histogramGreen = image.GreenPixels.Histogram;

            int maxG = histogramGreen.BucketSize * histogramGreen.MaxBucket();
            int maxB = histogramBlue.BucketSize * histogramBlue.MaxBucket();
            int maxR = histogramRed.BucketSize * histogramRed.MaxBucket();

            this.Reset();

            this.RedOffset = maxG - maxR;
            this.BlueOffset = maxG - maxB;
        }

        #endregion
    }

    /// <summary>
    /// Represents the automatic calculation of colour balance that scales the red and blue images to green
    /// </summary>
    public class AutoColourBalanceCalculatorAdjustStretch : ColourBalanceDetails, IAutoColourBalanceCalculator
    {
        #region IAutoColourBalanceCalculator Members

        public void SetFrom(IColourImage image)
        {

            if (image == null)
            {
                return;
            }

            IHistogram histogramRed = image.RedPixels.Histogram;
            IHistogram histogramBlue = image.BluePixels.Histogram;
            IHistogram histogramGreen = image.GreenPixels.Histogram;

            int maxG = histogramGreen.BucketSize * histogramGreen.MaxBucket();
            int maxB = histogramBlue.BucketSize * histogramBlue.MaxBucket();
            int maxR = histogramRed.BucketSize * histogramRed.MaxBucket();

            this.Reset();

            if (maxR != 0)
            {
                this.RedStretch = ((double)maxG) / ((double)maxR);
            }
            if (maxB != 0)
            {
                this.BlueStretch = ((double)maxG) / ((double)maxB);
            }
        }

        #endregion
    }
}
