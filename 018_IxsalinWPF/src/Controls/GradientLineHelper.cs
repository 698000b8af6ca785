/*
 * Builds the stretch curve drawn over the histogram: a 30-point polyline that rises from the black
 * point at the bottom of the graph to the white point at the top, with its bend set by where the
 * gray point sits between them. It has its own AxisHelper whose y axis runs 0 to 65535, so the
 * curve fills the graph height whatever the histogram's pixel counts. Callers keep its width,
 * height, x range and axis types in step with the histogram's. CreateGeometry reads the current
 * markers from PixelStretcher on each call and fills the segment arrays of PathGeometryCreatorBase
 * in place.
 */
using Ixsalin.Image;
using System.Windows.Media;
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A class that handles generating points and axis values for a gradient line
    /// </summary>
    internal class GradientLineHelper : PathGeometryCreatorBase
    {
        private AxisHelper axisHelper;

        /// <summary>
        /// Creates a GradientLineHelper
        /// </summary>
        public GradientLineHelper(IPixelStretcher pixelStretcher, double xMin, double xMax)
        {
            this.PixelStretcher = pixelStretcher;

            this.axisHelper = new AxisHelper();
            // The y range is set to 0–65535 to match the 65535 used for the curve heights in
            // CreateGeometry; SetValues raises the y minimum to 1.
            axisHelper.SetValues(xMin, xMax, 0, 65535);
        }

        /// <summary>
        /// Sets the screen width and height
        /// </summary>
        public void SetWidthAndHeight(double w, double h)
        {
            this.axisHelper.SetWidthAndHeight(w, h);
        } 

        /// <summary>
        /// Sets the x axis min and max value
        /// </summary>
        /// <param name="xMin">Min x axis value</param>
        /// <param name="xMax">Max x axis value</param>
        public void SetXValues(double xMin, double xMax)
        {
            this.axisHelper.SetXValues(xMin, xMax);
        }

        /// <summary>
        /// Sets the y axis min and max value
        /// </summary>
        /// <param name="yMin">Min y axis value</param>
        /// <param name="yMax">Max y axis value</param>
        public void SetYValues(double yMin, double yMax)
        {
            this.axisHelper.SetYValues(yMin, yMax);
        }

        /// <summary>
        /// Sets the x axis type
        /// </summary>
        /// <param name="type">The x axis type - Linear or Log</param>
        public void SetXAxisType(HistogramAxisType type)
        {
            this.axisHelper.SetXAxisType(type);
        }
        /// <summary>
        /// Sets the y axis type
        /// </summary>
        /// <param name="type">The y axis type - Linear or Log</param>
        public void SetYAxisType(HistogramAxisType type)
        {
            this.axisHelper.SetYAxisType(type);
        }

        /// <summary>
        /// Generates a geometry for the gradient line.
        /// </summary>
        /// <returns>A path geometry</returns>
        public PathGeometry CreateGeometry()
        {
            IPixelStretcher p = this.PixelStretcher;
            if (p == null) 
                return null;

            double xmin = p.Black.Value.Value;
            double xmax = p.White.Value.Value;
            double gray = p.Gray.Value.Value;
            double diff = xmax - xmin;
            // This power value is derived from the gray point's distance above black and from the
            // black-to-white span; Equation.GetFractionOfPowerCurve then uses it for every point.
            double poweredValue = Equation.CalculatePowerValue(gray - xmin, diff);

            int nmrPoints = 30;
            // 30 points make one start point plus 29 segments; with a fixed count, the base class
            // builds the geometry once and reuses it afterwards.
            base.SetNmrLineSegments(nmrPoints - 1);

            double invNmrPoints = 1.0 / (nmrPoints - 1);
            double screenx = 0;
            double screeny = 0;
            this.axisHelper.GetScreenPoint(xmin, 0, ref screenx, ref screeny);
            figure.StartPoint = new Point(screenx, screeny);

            for (int i = 1; i < nmrPoints; i ++)
            {
                // t steps through 1/29, 2/29 … 29/29. x follows the power curve up from black,
                // while y rises linearly as 65535 × t, so at t = 0.5 the height is 32767.5.
                double t = i * invNmrPoints;
                double axisxPoint = xmin + Equation.GetFractionOfPowerCurve(poweredValue, diff, t);
                double axisyPoint = 65535.0 * t;

                this.axisHelper.GetScreenPoint(axisxPoint, axisyPoint, ref screenx, ref screeny);
                Point point = this.points[i - 1];
                point.X = screenx;
                point.Y = screeny;
                // Segment i - 1 ends at point i, because point 0 is the figure's start point.
                this.lineSegments[i - 1].Point = point;
            }

            // The last segment, which the loop filled for t = 1, is overwritten so that the
            // curve ends exactly at (white, 65535).
            this.axisHelper.GetScreenPoint(xmax, 65535, ref screenx, ref screeny);
            Point finalPoint = this.points[nmrPoints - 2];
            finalPoint.X = screenx;
            finalPoint.Y = screeny;
            this.lineSegments[nmrPoints - 2].Point = finalPoint;
            // The same PathGeometry instance is returned on every call, changed in place.
            return geometry;        
        }

        /// <summary>
        /// The pixel stretcher
        /// </summary>
        public IPixelStretcher PixelStretcher { get; set; }
    }    
}
