/*
 * Keeps three linked 16-bit stretch levels, black, gray and white, as ranged values and reports
 * each change through ValuesUpdated as a PixelStretcherInfo snapshot. Moving black or white by
 * hand rescales gray to keep its relative position, narrows the other levels' limits and turns
 * AutoRange off. When AutoRange is on, the levels computed by the selected calculator are written
 * into the three ranges. AutoRangeType picks that calculator from instances built once in the
 * constructor. Stats and a histogram reach the calculators only through SetAutoRangeValues.
 */
namespace Ixsalin.Image
{
    using System;

    using Ixsalin.Core;

    public class PixelStretcher : BaseListener, IPixelStretcherEditor
    {
        public static ushort BlackLevelDefault = 200;

        public static ushort WhiteLevelDefault = UInt16.MaxValue;

        public static ushort GrayLevelDefault;

        public const bool AutoRangeDefault = false;

        public const AutoRangeCalculatorType AutoRangeTypeDefault = AutoRangeCalculatorType.Medium;

        #region Private Fields

        private IStats stats;

        private IHistogram histogram;

        private IAutoRangeCalculatorEditor autoRangeCalculator;

        /// <summary>
        /// Set while a handler or AssertAutoRange adjusts the ranges, so the changes they cause do
        /// not re-enter the black and white handlers.
        /// </summary>
        private bool isLocalUpdate;

        private SmartRangeInt black;

        private SmartRangeInt white;

        private SmartRangeInt gray;

        private SmartFunction<IPixelStretcherInfo> valuesUpdated;

        private AutoRangeCalculatorFullRange arFullRange;

        private AutoRangeCalculatorFullRangeMinus arFullRangeMinus;

        private AutoRangeCalculatorMeanSD arMeanSD;

        private AutoRangeCalculatorMainPeak arMaxPeak;

        /// <summary>
        /// Three settings of the pixel-percent calculator, one each for the Low, Medium and High
        /// types.
        /// </summary>
        private AutoRangeCalculatorPixelPercent arLow;

        private AutoRangeCalculatorPixelPercent arMedium;

        private AutoRangeCalculatorPixelPercent arHigh;

        #endregion

        public PixelStretcher()
        {
            // GrayLevelDefault is a static field that every constructor recomputes as the midpoint
            // of the defaults, using integer division: 200 + (65535 - 200) / 2 = 200 + 32667 =
            // 32867.
            GrayLevelDefault = (ushort)(BlackLevelDefault + (WhiteLevelDefault - BlackLevelDefault) / 2);

            // The limits keep black at least two below white and gray strictly between them. Black
            // runs 200..65533, white 202..65535 and gray 201..65534, with start values 200, 65535
            // and 32867.
            this.black = SmartRangeInt.CreateLinear((int)BlackLevelDefault, WhiteLevelDefault - 2, (int)BlackLevelDefault, 1);

            this.white = SmartRangeInt.CreateLinear(BlackLevelDefault + 2, (int)WhiteLevelDefault, (int)WhiteLevelDefault, 1);

            this.gray = SmartRangeInt.CreateLinear(BlackLevelDefault + 1, WhiteLevelDefault - 1, (int)GrayLevelDefault, 1);

            this.AutoRange = new SmartHandler<bool>(PixelStretcher.AutoRangeDefault);

            this.AutoRangeType = new SmartHandler<AutoRangeCalculatorType>(AutoRangeCalculatorType.Medium);

            this.valuesUpdated = new SmartFunction<IPixelStretcherInfo>();

            // Stats and histogram are still null here. The AssertAutoRangeType call below replaces
            // this calculator with the one matching AutoRangeType, which starts as Medium.
            this.SetAutoRangeCalculator(new AutoRangeCalculatorFullRange());

            this.isLocalUpdate = false;

            // One calculator per type, kept so that switching type reuses the same instance and
            // its settings. NmrSD and BoundToRange come from arMeanSD.
            this.arFullRange = new AutoRangeCalculatorFullRange();

            this.arFullRangeMinus = new AutoRangeCalculatorFullRangeMinus();

            this.arMeanSD = new AutoRangeCalculatorMeanSD();

            this.arMaxPeak = new AutoRangeCalculatorMainPeak();

            this.arLow = new AutoRangeCalculatorPixelPercent(2d, 0.2d);

            this.arMedium = new AutoRangeCalculatorPixelPercent(50d, 1d);

            this.arHigh = new AutoRangeCalculatorPixelPercent(100d, 10d);

            // Must come after the calculator fields are built, because it picks one of them.
            this.AssertAutoRangeType();

            // event handlers

            this.AddListen(this.black.Value, this.OnBlackChanged);
            // Listeners are attached only after every value and calculator is in place.
            this.AddListen(this.white.Value, this.OnWhiteChanged);
            this.AddListen(this.gray.Value, this.OnGrayChanged);
            this.AddListen(this.AutoRange, this.AssertAutoRange);
            this.AddListen(this.AutoRangeType, this.AssertAutoRangeType);
        }

        // -----------------------------------------------------
        // Event Handlers
        // -----------------------------------------------------

        private void OnBlackChanged()
        {
            // The isLocalUpdate guard makes a change caused by another handler's own SetLinear
            // calls return here without doing anything.
            if (this.isLocalUpdate)
            {
                return;
            }
            this.isLocalUpdate = true;

            int newBlack = this.black.Value.Value;
            int black = this.black.Prev;
            // Gray keeps its relative place between the previous black and white. For example,
            // with black 200, gray 32867 and white 65535 the ratio is about 0.5, so moving black
            // to 1000 gives a new gray of about 1000 + 0.5 × 64535 ≈ 33267.
            double ratio = (double)(this.Gray.Value.Value - black) / ((double)(this.White.Value.Value - black));

            int newGray = Equation.ClosestInt(newBlack + ratio * (this.White.Value.Value - newBlack));

            // Gray is re-limited between the new black and white. White's minimum is raised to two
            // above black, while its value and maximum stay.
            this.gray.SetLinear(newBlack + 1, this.white.Value.Value - 1, newGray, 1);
            this.white.SetLinear(newBlack + 2, this.white.Max.Value, this.white.Value.Value, 1);

            this.isLocalUpdate = false;
            // Any manual edit cancels auto range. This happens only after the guard is cleared,
            // followed by one notification.
            this.AutoRange.Value = false;
            this.FireValuesChanged();
        }

        private void OnWhiteChanged()
        {
            if (this.isLocalUpdate)
            {
                return;
            }
            this.isLocalUpdate = true;

            int newWhite = this.white.Value.Value;
            int white = this.white.Prev;
            // The ratio is taken against the previous white and applied to the new one. For
            // example, with black 200 and gray 32867, moving white from 65535 to 40000 gives a
            // gray of about 200 + 0.5 × 39800 = 20100.
            double ratio = (double)(this.Gray.Value.Value - this.Black.Value.Value) / (white - this.Black.Value.Value);

            int newGray = Equation.ClosestUShort(this.Black.Value.Value + ratio * (this.White.Value.Value - this.Black.Value.Value));

            this.gray.SetLinear(this.black.Value.Value + 1, newWhite - 1, newGray, 1);
            // Black's maximum drops to two below the new white, while its minimum and value stay.
            this.black.SetLinear(this.black.Min.Value, newWhite - 2, this.black.Value.Value, 1);

            this.isLocalUpdate = false;
            this.AutoRange.Value = false;
            this.FireValuesChanged();
        }

        /// <summary>
        /// A gray change needs no rescaling of the other levels. A manual change only cancels auto
        /// range and notifies listeners.
        /// </summary>
        private void OnGrayChanged()
        {
            if (this.isLocalUpdate)
            {
                return;
            }
            this.AutoRange.Value = false;
            this.FireValuesChanged();
        }

        /// <summary>
        /// Caches the main pixel list's stats and histogram for later calculator switches, then
        /// recomputes the current calculator. A null image leaves the cache as it was.
        /// </summary>
        public void SetAutoRangeValues(IImage image)
        {
            if (image == null)
            {
                return;
            }

            IPixelList pixelList = image.GetMainPixelList();
            this.stats = pixelList.Stats;
            this.histogram = pixelList.Histogram;

            if (this.autoRangeCalculator == null)
            {
                return;
            }
            // The levels are applied when the calculator raises Updated, which is wired to
            // AssertAutoRange, or when the calculator is swapped.
            this.autoRangeCalculator.Calculate(this.stats, this.histogram);
        }

        /// <summary>
        /// Restores the constructor's limits and values and turns auto range off.
        /// </summary>
        public void ResetToDefaults()
        {
            this.black.SetLinear(PixelStretcher.BlackLevelDefault, PixelStretcher.WhiteLevelDefault - 2, (int)PixelStretcher.BlackLevelDefault, 1);
            this.white.SetLinear(PixelStretcher.BlackLevelDefault + 2, PixelStretcher.WhiteLevelDefault, (int)PixelStretcher.WhiteLevelDefault, 1);
            this.gray.SetLinear(PixelStretcher.BlackLevelDefault + 1, PixelStretcher.WhiteLevelDefault - 1, (int)PixelStretcher.GrayLevelDefault, 1);
            this.AutoRange.SetFalse();
        }

        #region auto range setting event

        private void OnAutoRangeCalculatorUpdated(object sender, EventArgs e)
        {
            this.AssertAutoRange();
        }

        #endregion

        #region private assert methods

        /// <summary>
        /// Applies the calculator's levels only while AutoRange is on, rounding each result to
        /// ushort. The isLocalUpdate guard keeps the black and white handlers from rescaling gray
        /// or switching AutoRange off. Black's floor stays at BlackLevelDefault and white's ceiling
        /// stays at WhiteLevelDefault.
        /// </summary>
        private void AssertAutoRange()
        {
            if (!this.AutoRange.Value)
            {
                return;
            }
            if (this.autoRangeCalculator == null)
            {
                return;
            }

            ushort blackLevel = Equation.ClosestUShort(this.autoRangeCalculator.BlackLevel);
            ushort whiteLevel = Equation.ClosestUShort(this.autoRangeCalculator.WhiteLevel);
            ushort grayLevel = Equation.ClosestUShort(this.autoRangeCalculator.GrayLevel);
            this.isLocalUpdate = true;

            this.black.SetLinear(PixelStretcher.BlackLevelDefault, whiteLevel - 2, (int)blackLevel, 1);
            this.white.SetLinear(blackLevel + 2, PixelStretcher.WhiteLevelDefault, (int)whiteLevel, 1);

            this.gray.SetLinear(blackLevel + 1, whiteLevel - 1, (int)grayLevel, 1);

            this.isLocalUpdate = false;
            this.FireValuesChanged();
        }

        /// <summary>
        /// Maps the selected type to its cached calculator. A type that is not listed leaves the
        /// current calculator in place.
        /// </summary>
        private void AssertAutoRangeType()
        {
            switch (this.AutoRangeType.Value)
            {
                case AutoRangeCalculatorType.FullRange:
                    this.SetAutoRangeCalculator(this.arFullRange);
                    break;
                case AutoRangeCalculatorType.FullRangeMinus:
                    this.SetAutoRangeCalculator(this.arFullRangeMinus);
                    break;
                case AutoRangeCalculatorType.Low:
                    this.SetAutoRangeCalculator(this.arLow);
                    break;
                case AutoRangeCalculatorType.Medium:
                    this.SetAutoRangeCalculator(this.arMedium);
                    break;
                case AutoRangeCalculatorType.High:
                    this.SetAutoRangeCalculator(this.arHigh);
                    break;
                case AutoRangeCalculatorType.MeanSD:
                    this.SetAutoRangeCalculator(this.arMeanSD);
                    break;
                case AutoRangeCalculatorType.MaxPeak:
                    this.SetAutoRangeCalculator(this.arMaxPeak);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Detaches from the old calculator first, so its later updates no longer move the levels.
        /// It then computes the new calculator with whatever stats and histogram are cached, and
        /// applies the result if AutoRange is on.
        /// </summary>
        private void SetAutoRangeCalculator(IAutoRangeCalculatorEditor value)
        {
            if (this.autoRangeCalculator != null)
            {
                this.autoRangeCalculator.Updated -= new EventHandler(this.OnAutoRangeCalculatorUpdated);
            }
            this.autoRangeCalculator = value;

            if (autoRangeCalculator != null)
            {
                this.autoRangeCalculator.Updated += new EventHandler(this.OnAutoRangeCalculatorUpdated);
                this.autoRangeCalculator.Calculate(this.stats, this.histogram);
            }
            this.AssertAutoRange();
        }

        /// <summary>
        /// Sends the current black, white and gray together in one PixelStretcherInfo to
        /// subscribers of ValuesUpdated.
        /// </summary>
        private void FireValuesChanged()
        {
            this.valuesUpdated.FireUpdated(new PixelStretcherInfo(this.Black.Value.Value, this.White.Value.Value, this.Gray.Value.Value));
        }

        public ISmartRangeInt Black
        {
            get { return this.black; }
        }

        public ISmartRangeInt White
        {
            get { return this.white; }
        }

        public ISmartRangeInt Gray
        {
            get { return this.gray; }
        }

        public ISetableSmartHandler<bool> AutoRange
        {
            get;
            private set;
        }

        public ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType
        {
            get;
            private set;
        }

        /// <summary>
        /// Taken from the MeanSD calculator whichever calculator is active.
        /// </summary>
        public ISmartRangeDouble NmrSD
        {
            get { return this.arMeanSD.NmrSD; }
        }

        public ISetableSmartHandler<bool> BoundToRange
        {
            get { return this.arMeanSD.BoundToRange; }
        }

        public ISmartFunction<IPixelStretcherInfo> ValuesUpdated
        {
            get { return this.valuesUpdated; }
        }
    }
}
