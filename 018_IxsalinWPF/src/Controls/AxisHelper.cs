/*
 * Maps histogram values to canvas pixels and back for a horizontal and a vertical axis, each on a
 * linear or natural-log scale. AxisHelper is a thin pair of SingleAxisHelper instances, and every
 * setter forwards to one or both of them. Each of those recomputes its cached range and inverse
 * range after any change, so the derived values stay current whatever order the setters run in.
 * Screen y is flipped so that larger values sit higher on the canvas, because WPF puts y = 0 at
 * the top.
 */
using System;
using Ixsalin.Image;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A class that handles axis methods. It is designed to be cheap and easy to instanciate; its use is when you need to
    /// perform multiple actions on a screen that contains multiple axis of different scale and size dimensions; e.g. a histogram
    /// graph where each colour channel has a different max pixel count. Set axis->screen must be in the order of Width/Height, min, max, axis type
    /// </summary>
    public class AxisHelper : IAxesHelper
    {
        private SingleAxisHelper xAxis;
        private SingleAxisHelper yAxis;

        /// <summary>
        /// Creates an AxisHelper
        /// </summary>
        public AxisHelper() 
        { 
            xAxis = new SingleAxisHelper();
            yAxis = new SingleAxisHelper();
        }

        /// <summary>
        /// Sets the screen size
        /// </summary>
        /// <param name="width">Width, in pixels, of the screen area</param>
        /// <param name="height">Height, in pixels, of the screen area.</param>
        public void SetWidthAndHeight(double width, double height)
        {
            this.xAxis.SetScreenSize(width);
            this.yAxis.SetScreenSize(height);
        }

        /// <summary>
        /// Sets the axis Min and Max value
        /// </summary>
        /// <param name="xMin">Min x axis value</param>
        /// <param name="xMax">Max x axis value</param>
        /// <param name="yMin">Min y axis value</param>
        /// <param name="yMax">Max y axis value</param>
        public void SetValues(double xMin, double xMax, double yMin, double yMax)
        {
            this.xAxis.SetValues(xMin, xMax);
            this.yAxis.SetValues(yMin, yMax);
        }

        /// <summary>
        /// Sets the x axis Min and Max value
        /// </summary>
        /// <param name="xMin">Min x axis value</param>
        /// <param name="xMax">Max x axis value</param>
        public void SetXValues(double xMin, double xMax)
        {
            this.xAxis.SetValues(xMin, xMax);
        }

        /// <summary>
        /// Sets the y axis Min and Max value
        /// </summary>
        /// <param name="yMin">Min y axis value</param>
        /// <param name="yMax">Max y axis value</param>
        public void SetYValues(double yMin, double yMax)
        {
            this.yAxis.SetValues(yMin, yMax);
        }

        /// <summary>
        /// Sets the x axis type
        /// </summary>
        /// <param name="type">The x axis type - Linear or Log</param>
        public void SetXAxisType(HistogramAxisType type)
        {
            this.xAxis.SetAxisType(type);
        }
        /// <summary>
        /// Sets the y axis type
        /// </summary>
        /// <param name="type">The y axis type - Linear or Log</param>
        public void SetYAxisType(HistogramAxisType type)
        {
            this.yAxis.SetAxisType(type);
        }

        /// <summary>
        /// Converts an axis value to a screen value for the x axis
        /// </summary>
        public double GetScreenX(double x)
        {
            return xAxis.GetScreenValue(x);
        }

        /// <summary>
        /// Converts an axis value to a screen value for the y axis
        /// </summary>
        public double GetScreenY(double y)
        {
            // WPF's y grows downward, so the axis distance from the bottom is subtracted from the
            // height: with a height of 200 and a value that maps to 50, the result is 150.
            return this.yAxis.ScreenSize - this.yAxis.GetScreenValue(y);
        }

        /// <summary>
        /// Converts a screen value to an axis value for the x axis
        /// </summary>
        public double GetAxisX(double xScreen)
        {
            return this.xAxis.GetAxisValue(xScreen);
        }

        /// <summary>
        /// Converts a screen value to an axis value for the y axis
        /// </summary>
        public double GetAxisY(double yScreen)
        {
            return this.yAxis.GetAxisValue(this.yAxis.ScreenSize - yScreen);
        }

        /// <summary>
        /// Converts an axis x,y point to a screen x,y point
        /// </summary>
        public void GetScreenPoint(double x, double y, ref double xResult, ref double yResult)
        {
            // Same mapping as GetScreenX and GetScreenY in one call, used by the curve builders
            // that fill many points per redraw.
            xResult = this.xAxis.GetScreenValue(x);
            yResult = this.yAxis.ScreenSize - this.yAxis.GetScreenValue(y);
        }

        /// <summary>
        /// A helper class for a single axis - either horizontal or vertical
        /// </summary>
        private class SingleAxisHelper
        {
            /// <summary>
            /// Logs and reciprocals are cached so that each conversion is a multiply rather than a
            /// divide or a Math.Log call; all of them are refreshed together by
            /// AssertCurrentValues.
            /// </summary>
            private double screenSize;
            private double invScreenSize;
            private double actualMinValue;
            private double logActualMinValue;
            private double actualMaxValue;
            private double logActualMaxValue;
            private double actualRange;
            private double logActualRange;
            /// <summary>
            /// Reciprocal of either the linear range or the log range, depending on axisType;
            /// GetScreenValue multiplies by it to turn a value into a fraction of the screen.
            /// </summary>
            private double invRange;
            private HistogramAxisType axisType;

            /// <summary>
            /// Defaults give a 100-pixel linear axis from 0 to 10, so conversions return finite
            /// numbers before any setter has run.
            /// </summary>
            public SingleAxisHelper()
            {
                this.screenSize = 100;
                this.invScreenSize = 1.0 / 100.0;
                this.actualMinValue = 0;
                this.logActualMinValue = 0;
                this.actualMaxValue = 10;
                this.logActualMaxValue = 1;
                this.actualRange = 10;
                this.invRange = 0.1;
                this.axisType = HistogramAxisType.Normal;
            }

            public void SetScreenSize(double size) 
            {
                this.screenSize = size;
                this.invScreenSize = 1.0 / size;
                AssertCurrentValues();
            }

            public void SetValues(double minValue, double maxValue)
            {
                // The minimum is raised to 1 on both linear and log axes so that Math.Log never
                // sees zero or a negative number; a request for 0 to 65535 therefore stores 1 to
                // 65535.
                if (minValue < 1) 
                    minValue = 1;
                this.actualMinValue = minValue;
                this.logActualMinValue = Math.Log(this.actualMinValue);

                this.actualMaxValue = maxValue;
                this.logActualMaxValue = Math.Log(maxValue);

                AssertCurrentValues();                
            }

            public void SetAxisType(HistogramAxisType type)
            {
                if (this.axisType == type) 
                    return;
                this.axisType = type;
                AssertCurrentValues();
            }

            private void AssertCurrentValues()
            {
                // Both ranges are refreshed on every call, but invRange takes only the one that
                // matches the axis type, so a type switch needs nothing more than this call. A
                // zero range, where min equals max, makes invRange infinite.
                this.actualRange = this.actualMaxValue - this.actualMinValue;
                this.logActualRange = Math.Log(this.actualMaxValue) - Math.Log(this.actualMinValue);

                if (this.axisType == HistogramAxisType.Normal) 
                    this.invRange = 1.0 / this.actualRange;
                else 
                    this.invRange = 1.0 / this.logActualRange;
            } 

            public double GetScreenValue(double value)
            {
                if (this.axisType == HistogramAxisType.Log) 
                {
                    // On a log axis the value becomes its log distance above the minimum. With min
                    // 1 and max 65535, a value of 256 gives ln 256 ≈ 5.55 out of a log range of
                    // about 11.09, which places it about halfway across the screen.
                    if (value < 1)
                        value = 1;
                    value = Math.Log(value) - this.logActualMinValue;
                }
                else
                    value -= this.actualMinValue;

                double valueScreenFraction = value * this.invRange;
                return this.screenSize * valueScreenFraction;                
            }

            public double GetAxisValue(double screen)
            {
                switch (this.axisType)
                {
                    case HistogramAxisType.Normal:
                        {
                            // Linear inverse: the screen fraction is scaled onto the range and
                            // added to the minimum. On a 500-pixel axis from 1 to 65535, x = 250
                            // gives 1 + 65534 × 0.5 = 32768.
                            double screenFraction = this.invScreenSize * screen;
                            return this.actualMinValue + this.actualRange * screenFraction;                            
                        }
                    case HistogramAxisType.Log:
                        // Log inverse: the screen fraction is scaled onto the log range, offset by
                        // the log minimum and exponentiated, so equal pixel steps give equal
                        // ratios of value.
                        return Math.Exp((screen / this.screenSize) * this.logActualRange + this.logActualMinValue);
                    default:
                        // Only Linear and Log are handled; any other HistogramAxisType value
                        // throws here.
                        throw new NotImplementedException("Axis Type Not Implemented");
                }                
            }

            public double ScreenSize { get { return this.screenSize; } }
        }
    }
}
