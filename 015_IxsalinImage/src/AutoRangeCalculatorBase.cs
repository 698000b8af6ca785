/*
 * Holds the black, white and gray levels that the auto-range calculators share. Subclasses compute
 * the levels, store them through the protected setters or Set, and then call FireUpdated to raise
 * Updated. Every setter clamps its level into the range from PixelStretcher.BlackLevelDefault to
 * WhiteLevelDefault. SetToDefaults is the reset used when there is no data: it writes 0, 65535 and
 * 32767 straight to the fields and raises Updated itself.
 */
using System;
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class AutoRangeCalculatorBase : BaseListener, IAutoRangeCalculator {

        public event EventHandler Updated;

        private double blackLevel;
        private double whiteLevel;
        private double grayLevel;

        public AutoRangeCalculatorBase() {
            SetToDefaults();
        }

        protected void SetToDefaults() {
            blackLevel = 0.0;
            whiteLevel = 65535.0;
            grayLevel = 32767.0;
            FireUpdated();
        }

        protected void FireUpdated() {
            Tools.FireHandler(Updated, this);
        }

        /// <summary>
        /// Stores both levels, clamped. When setGray is true, gray is placed midway using the
        /// clamped fields, e.g. black 100 and white 300 give 200. This method does not raise
        /// Updated.
        /// </summary>
        protected void Set(double black, double white, bool setGray) {
            BlackLevel = black;
            WhiteLevel = white;
            if (setGray) {
                GrayLevel = blackLevel + (0.5 * (whiteLevel - blackLevel));
            }
        }

        private void SetBlackLevel(double value) {
            blackLevel = value;
            // An out-of-range value is pinned to the nearest end; the same rule holds for white
            // and gray below.
            if (blackLevel < PixelStretcher.BlackLevelDefault) {
                blackLevel = PixelStretcher.BlackLevelDefault;
            } else if(blackLevel > PixelStretcher.WhiteLevelDefault) {
                blackLevel = PixelStretcher.WhiteLevelDefault;
            }
        }

        private void SetWhiteLevel(double value) {
            whiteLevel = value;
            if (whiteLevel < PixelStretcher.BlackLevelDefault) {
                whiteLevel = PixelStretcher.BlackLevelDefault;
            } else if (whiteLevel > PixelStretcher.WhiteLevelDefault) {
                whiteLevel = PixelStretcher.WhiteLevelDefault;
            }
        }

        private void SetGrayLevel(double value) {
            grayLevel = value;
            if (grayLevel < PixelStretcher.BlackLevelDefault) {
                grayLevel = PixelStretcher.BlackLevelDefault;
            } else if (grayLevel > PixelStretcher.WhiteLevelDefault) {
                grayLevel = PixelStretcher.WhiteLevelDefault;
            }
        }

        public double BlackLevel {
            get { return blackLevel; }
            protected set { SetBlackLevel(value); }
        }

        public double WhiteLevel {
            get { return whiteLevel; }
            protected set { SetWhiteLevel(value); }
        }

        public double GrayLevel {
            get { return grayLevel; }
            protected set { SetGrayLevel(value); }
        }
    }
}
