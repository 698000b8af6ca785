/*
 * Draws one histogram channel as a polyline Path, one vertex per bucket, through a shared
 * IAxesHelper. Bucket j is placed at axis x = stretch × (j × bucketSize + bucketSize / 2) +
 * offset, so Offset and Stretch slide and scale the histogram along the x axis. Only buckets whose
 * centres fall near the XMin–XMax range are drawn. SetHistogram, Clear, SetOffset and SetStretch
 * each rebuild Line.Data through Recalculate, while changes to XMin, XMax or the helper's scale
 * need an explicit call to Recalculate.
 */
using System;
using Ixsalin.Core;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Manages creation of a colour line in a histogram
    /// </summary>
    internal class ColourLine : PathGeometryCreatorBase
    {
        private Path line;
        private double offset;
        private double stretch;
        private IHistogram histogram;
        private IAxesHelper axisHelper;

        private double xMin;
        private double xMax;

        /// <summary>
        /// Creates a Colour Line
        /// </summary>
        /// <param name="brush">The brush used to draw the line</param>
        /// <param name="axisHelper">The axis helper that translates axis values to screen values</param>
        /// <param name="xMin">The x axis minimum value</param>
        /// <param name="xMax">The x axis maximum value</param>
        public ColourLine(Brush brush, IAxesHelper axisHelper, double xMin, double xMax)
        {
            this.line = new Path();
            this.line.Stroke = brush;
            this.line.StrokeLineJoin = PenLineJoin.Round;
            this.line.SnapsToDevicePixels = true;
            this.offset = 0;
            this.stretch = 1;
            this.xMin = xMin;
            this.xMax = xMax;
            this.axisHelper = axisHelper;

            this.lineSegments = null;
        }

        /// <summary>
        /// Clears the line
        /// </summary>
        public void Clear()
        {
            this.histogram = null;
            this.Recalculate();
        }

        /// <summary>
        /// Sets the data in the line
        /// </summary>
        /// <param name="histogram">The histogram to draw</param>
        public void SetHistogram(IHistogram histogram)
        {
            this.histogram = histogram;
            this.Recalculate();
        }

        /// <summary>
        /// Sets the offset - used as histograms move along
        /// </summary>
        /// <param name="value">The offset</param>
        public void SetOffset(double value)
        {
            // Skips the redraw when Equation.Compare, given a tolerance argument of 1, reports the
            // new offset equal to the current one; SetStretch does the same with 0.001.
            if (Equation.Compare(value, this.offset, 1) == InEquality.Equal)
                return;
            this.offset = value;
            this.Recalculate();
        }

        /// <summary>
        /// Sets the stretch - used as histograms move along
        /// </summary>
        /// <param name="value">The stretch</param>
        public void SetStretch(double value)
        {
            if (Equation.Compare(value, this.stretch, 0.001) == InEquality.Equal)
                return;
            this.stretch = value;
            this.Recalculate();
        }
        
        /// <summary>
        /// Redraws the line.
        /// </summary>
        public void Recalculate()
        {
            // Data is cleared first so that the path shows nothing when there is no histogram.
            this.line.Data = null;
            if (this.histogram != null) 
                this.line.Data = CreateGeometry();           
        }

        /// <summary>
        /// The actual method that re-generates line segment data
        /// </summary>
        private PathGeometry CreateGeometry()
        {
            int[] buckets = this.histogram.Buckets;
            int nmrBuckets = buckets.Length;
            int bucketSize = this.histogram.BucketSize;
            double halfBucketSize = 0.5 * bucketSize;
            // Inverts the bucket-centre formula to find the first and last buckets to draw. With
            // offset 0, stretch 1, bucketSize 256 and 256 buckets, XMax 65535 gives (65535 − 128)
            // / 256 ≈ 255.5 before Equation.ClosestInt, and the clamp below keeps the result at
            // 255 or lower.
            int xMinBucket = Equation.ClosestInt((((this.XMin - offset) / stretch) - halfBucketSize) / bucketSize);
            int xMaxBucket = Equation.ClosestInt((((this.XMax - offset) / stretch) - halfBucketSize) / bucketSize);            
            
            // Clamped to real bucket indices so that buckets[j] stays in range when the view
            // extends past the data.
            if (xMinBucket < 0) 
                xMinBucket = 0;
            if (xMaxBucket >= nmrBuckets) 
                xMaxBucket = nmrBuckets - 1;
            
            int nmrBucketsToDraw = xMaxBucket - xMinBucket + 1;

            // There is one vertex per bucket, and the first bucket is the start point, so n
            // buckets need n − 1 segments.
            this.SetNmrLineSegments(nmrBucketsToDraw - 1);

            bool haveStartPoint = false;

            //i iterates along the line segments, j iterates through the buckets
            for (int i = 0; i < nmrBucketsToDraw; i++)
            {
                int j = i + xMinBucket;

                // Example: with bucketSize 256, offset 0 and stretch 2, bucket 3 sits at 2 × (768
                // + 128) = 1792.
                double xAxisValue = stretch * (j * bucketSize + halfBucketSize) + offset;
                // Edge buckets whose centres lie just outside the range are pinned to XMin or
                // XMax, so the line never runs past the axis ends.
                if (xAxisValue < this.XMin) 
                    xAxisValue = xMin;
                if (xAxisValue > this.XMax) 
                    xAxisValue = XMax;
            
                // The raw pixel count is used as y, so the shared helper's y range must cover this
                // channel's counts.
                double yPixelCount = buckets[j];
                double screenx = 0;
                double screeny = 0;

                //Convert values to screen locations.
                this.axisHelper.GetScreenPoint(xAxisValue, yPixelCount, ref screenx, ref screeny);

                // The first bucket drawn sets the figure's start point, and each later bucket i
                // ends segment i − 1.
                if (haveStartPoint)
                {
                    //Set the new line value                
                    Point point = this.points[i - 1];
                    point.X = screenx;
                    point.Y = screeny;
                    this.lineSegments[i - 1].Point = point;
                }
                else
                {
                    this.figure.StartPoint = new Point(screenx, screeny);
                    haveStartPoint = true;
                }                
            }

            return this.geometry;            
        }

        /// <summary>
        /// Gets the Line
        /// </summary>
        public Path Line { get { return this.line; } }

        /// <summary>
        /// Gets or sets the offset. Use this to, e.g. have histograms move along the axis
        /// </summary>
        public double Offset { get { return this.offset; } set { this.SetOffset(value); } }

        /// <summary>
        /// Gets or sets the stretch. Use this to, e.g. have histograms stretch along the axis
        /// </summary>
        public double Stretch { get { return this.stretch; } set { this.SetStretch(value); } }

        /// <summary>
        /// Gets or sets the min x axis value
        /// </summary>
        public double XMin { get { return this.xMin; } set { this.xMin = value; } }

        /// <summary>
        /// Gets or sets the max x axis value
        /// </summary>
        public double XMax { get { return this.xMax; } set { this.xMax = value; } }
    }
}
