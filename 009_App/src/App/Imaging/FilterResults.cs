/*
 * Holds small result and option objects for region analysis: two option types with no state, a
 * five-level set of standard-deviation values, and a pair of such sets for the vertical and
 * horizontal axes. Every value is set once in a constructor through private setters.
 */
namespace App.Imaging
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Carries no state; it has only a parameterless constructor.
    /// </summary>
    public class CalibrationOptions
    {
        public CalibrationOptions()
        {
        }
    }

    public class HistogramLevels : IRegionSizes
    {
        private double low;
        private double halfLow;
        private double middle;
        private double halfHigh;
        private double high;

        /// <summary>
        /// Each argument goes to the level of the same position, from low to high. The constructor
        /// does not check their order, so 1, 0.5, 0, -0.5, -1 would be stored as given.
        /// </summary>
        public HistogramLevels(double lowSTDev, double halfLowSTDev, double middleSTDev, double halfHighSTDev, double highSTDev)
        {
            this.Low = lowSTDev;
            this.HalfLow = halfLowSTDev;
            this.Middle = middleSTDev;
            this.HalfHigh = halfHighSTDev;
            this.High = highSTDev;
        }

        public double Low
        {
            get
            {
                return this.low;
            }
            private set
            {
                this.low = value;
            }
        }

        public double HalfLow
        {
            get
            {
                return this.halfLow;
            }
            private set
            {
                this.halfLow = value;
            }
        }

        public double Middle
        {
            get
            {
                return this.middle;
            }
            private set
            {
                this.middle = value;
            }
        }

        public double HalfHigh
        {
            get
            {
                return this.halfHigh;
            }
            private set
            {
                this.halfHigh = value;
            }
        }

        public double High
        {
            get
            {
                return this.high;
            }
            private set
            {
                this.high = value;
            }
        }
    }

    public class AxisLevels : IRegionGrid
    {
        private IRegionSizes vertical;
        private IRegionSizes horizontal;

        /// <summary>
        /// Pairs two IRegionSizes, such as HistogramLevels, one per axis; the references are stored
        /// as passed, and null is accepted.
        /// </summary>
        public AxisLevels(IRegionSizes stdevVertical, IRegionSizes stdevHorizontal)
        {
            this.Vertical = stdevVertical;
            this.Horizontal = stdevHorizontal;
        }

        public IRegionSizes Vertical
        {
            get
            {
                return this.vertical;
            }
            private set
            {
                this.vertical = value;
            }
        }

        public IRegionSizes Horizontal
        {
            get
            {
                return this.horizontal;
            }
            private set
            {
                this.horizontal = value;
            }
        }
    }

    /// <summary>
    /// Also stateless; it implements IRegionSplitter with no members of its own.
    /// </summary>
    public class DefaultOptions : IRegionSplitter
    {
        public DefaultOptions()
        {
        }
    }
}
