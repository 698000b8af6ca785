/*
 * Converts between data values and pixel positions for a two-axis plot, with each axis handled by
 * its own nested SingleAxisHelper that caches its screen size, value range and their reciprocals.
 * Callers set pixel sizes with SetWidthAndHeight, data ranges with SetValues or the per-axis
 * setters, and optionally a logarithmic type per axis; each of these recomputes the cached range
 * before the next transform. The x axis maps directly, while every y conversion is subtracted from
 * the screen height so that larger values are drawn higher on a canvas whose origin is top left.
 */
using System;
using System.Windows;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Controls
{
    internal class AxisHelper
        : IAxesHelper
    {
        private SingleAxisHelper xAxis;
        private SingleAxisHelper yAxis;

        public AxisHelper()
        {
            this.xAxis = new SingleAxisHelper();
            this.yAxis = new SingleAxisHelper();
        }

        #region - Set Values -

        public void SetWidthAndHeight(double width, double height)
        {
            this.xAxis.SetScreenSize(width);
            this.yAxis.SetScreenSize(height);
        }

        public void SetValues(double xMin, double xMax, double yMin, double yMax)
        {
            this.xAxis.SetValues(xMin, xMax);
            this.yAxis.SetValues(yMin, yMax);
        }

        public void SetXValues(double xMin, double xMax)
        {
            this.xAxis.SetValues(xMin, xMax);
        }

        public void SetYValues(double yMin, double yMax)
        {
            this.yAxis.SetValues(yMin, yMax);
        }

        public void SetXAxisType(HistogramAxisType type)
        {
            this.xAxis.SetAxisType(type);
        }

        public void SetYAxisType(HistogramAxisType type)
        {
            this.yAxis.SetAxisType(type);
        }

        #endregion

        #region - Coordinate Transform -

        /// <summary>
        /// Gets the screen x.
        /// The origin is the top left corner of the screen...
        /// </summary>
        public double GetScreenX(double x)
        { 
            return this.xAxis.GetScreenValue(x);
        }

        public double GetScreenY(double y)
        {
            // Because the origin by default is 
            // at the bottom left corner of the screen
            return this.yAxis.ScreenSize- this.yAxis.GetScreenValue(y);  
        }

        public double GetAxisX(double xScreen)
        {
            return this.xAxis.GetAxisValue(xScreen);
        }

        public double GetAxisY(double yScreen)
        {
            // Inverse of GetScreenY: the screen y is flipped back into a distance from the bottom
            // before mapping, so with a height of 200 a screen y of 150 becomes a bottom offset of
            // 50.
            return this.yAxis.GetAxisValue(this.yAxis.ScreenSize - yScreen);
        }

        /// <summary>
        /// Same result as GetScreenX and GetScreenY combined; ColourLine uses it to place each
        /// histogram point.
        /// </summary>
        public System.Windows.Point GetScreenPoint(double x, double y)
        {
            return new System.Windows.Point(
                this.xAxis.GetScreenValue(x), 
                this.yAxis.ScreenSize - this.yAxis.GetScreenValue(y));
        }

        #endregion

        #region - SingleAxisHelper -

        /// <summary>
        /// Maps one axis; invRange holds the reciprocal of either the linear or the log range
        /// depending on axisType, so GetScreenValue multiplies rather than divides, and it must be
        /// refreshed through AssertCurrentValues after any change to size, range or type.
        /// </summary>
        private class SingleAxisHelper
        {
            private double screenSize;
            private double invScreenSize;

            private double actualMinValue;
            private double logActualMinValue;
            private double actualMaxValue;
            private double logActualMaxValue;

            private double actualRange;
            private double logActualRange;
            private double invRange;

            private HistogramAxisType axisType;

            public SingleAxisHelper()
                : base()
            {
                // Starts at 100 pixels over values 0 to 10 on a linear axis, so a value of 5 maps
                // to 50 pixels until real sizes and ranges are set.
                this.screenSize = 100;
                this.invScreenSize = 0.01;
                this.actualMinValue = 0;
                this.logActualMinValue = 0;
                this.actualMaxValue = 10;
                this.logActualMaxValue = 1;
                this.actualRange = 10;
                this.invRange = 0.1;
                this.axisType = HistogramAxisType.Normal;
            }

            public double ScreenSize
            {
                get { return this.screenSize; }
            }

            public void SetScreenSize(double size)
            {
                this.screenSize = size;
                this.invScreenSize = 1.0 / size;

                this.AssertCurrentValues();
            }

            public void SetValues(double minValue, double maxValue)
            {
                // On both axis types the minimum is raised to at least 1, which keeps its
                // logarithm finite and non-negative; a requested range of 0 to 1000 is stored as 1
                // to 1000.
                if (minValue < 1)
                {
                    minValue = 1;
                }
                this.actualMinValue = minValue;
                this.logActualMinValue = Math.Log(this.actualMinValue);

                this.actualMaxValue = maxValue;
                this.logActualMaxValue = Math.Log(maxValue);

                this.AssertCurrentValues();
            }

            public void SetAxisType(HistogramAxisType type)
            {
                if (this.axisType == type)
                {
                    return;
                }
                this.axisType = type;
                this.AssertCurrentValues();
            }

            private void AssertCurrentValues()
            {
                // Both ranges are computed whatever the type, so a later type switch only needs
                // this method; with min 1 and max 1000 the linear range is 999 and the log range
                // is about 6.908.
                this.actualRange = this.actualMaxValue - this.actualMinValue;

                this.logActualRange = Math.Log(this.actualMaxValue) - Math.Log(this.actualMinValue);
                if (this.axisType == HistogramAxisType.Normal)
                {
                    this.invRange = 1.0 / this.actualRange;
                }
                else
                {
                    this.invRange = 1.0 / this.logActualRange;
                }
            }

            public double GetScreenValue(double value)
            {
                // Log axis: values above 1 are measured as ln(value) minus ln(min), and values at
                // or below 1 sit where value 1 would, at or before the axis start since min is at
                // least 1. Example on a 300-pixel log axis from 1 to 1000: 10 gives ln 10 ≈ 2.303,
                // times 1/6.908 ≈ 0.333, times 300 ≈ 100 pixels.
                if (this.axisType == Ixsalin.Image.HistogramAxisType.Logarithmic)
                {
                    if (value > 1.0)
                    {
                        value = Math.Log(value) - this.logActualMinValue;
                    }
                    else
                    {
                        value = -this.logActualMinValue;
                    }
                }
                else
                {
                    // Linear case: with min 1, max 101 and 200 pixels, value 51 gives 50 × 0.01 ×
                    // 200 = 100.
                    value = value - this.actualMinValue;
                }
                double tmp = value * this.invRange;

                return this.screenSize * tmp;
            }

            /// <summary>
            /// Inverse of GetScreenValue. Linear: min plus the screen fraction times the range.
            /// Log: the screen fraction scales the log range and Exp undoes the logarithm, so
            /// screen 100 of 300 on a 1 to 1000 axis returns exp(2.303) ≈ 10.
            /// </summary>
            public double GetAxisValue(double screen)
            {
                switch (this.axisType)
                {
                    case HistogramAxisType.Normal:
                        {
                            double tmp2 = this.invScreenSize * screen;
                            return this.actualMinValue + (this.actualRange * tmp2);
                        }
                    case HistogramAxisType.Logarithmic:
                        {
                            return Math.Exp((screen / this.screenSize * this.logActualRange) + this.logActualMinValue);
                        }
                    default:
                        throw new NotImplementedException(SR.Tsk);
                }                
            }
        }
        #endregion
    }
}
