/*
 * Draws a histogram as a polyline in a WPF Path, with each bucket's position stretched and offset
 * and clipped to an x window. Setting the histogram, offset or stretch rebuilds the geometry, and
 * clearing the histogram leaves the Path with no data. Points are placed through the shared
 * IAxesHelper, so where they land depends on the axis ranges and sizes set on it at rebuild time.
 */
using System.Windows.Media;
using System.Windows.Shapes;
using Ixsalin.Core;
using System.Windows;

namespace Ixsalin.Controls
{
    internal class ColourLine
    {
        private Path line;
        private double offset;
        private double stretch;
        private IHistogram histogram;

        private IAxesHelper axisHelper;

        private double xMin;
        private double xMax;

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
        }

        public void Clear()
        {
            this.histogram = null;
            this.Recalculate();
        }

        public void SetHistogram(IHistogram histogram)
        {
            this.histogram = histogram;
            this.Recalculate();
        }

        public void SetOffset(double value)
        {
            // No rebuild when Equation.Compare reports the new offset Equal to the current one
            // with 1 as its last argument; SetStretch does the same with 0.001.
            if (Equation.Compare(value, this.offset, 1) == InEquality.Equal)
            { return; }
            this.offset = value;
            this.Recalculate();
        }

        public void SetStretch(double value)
        {
            if (Equation.Compare(value, this.stretch, 0.001) == InEquality.Equal)
            { return; }
            this.stretch = value;
            this.Recalculate();
        }

        private void Recalculate()
        {
            this.line.Data = null;
            if (this.histogram == null) { return; }
            this.line.Data = this.CreateGeometry();
        }

        private PathGeometry CreateGeometry()
        {
            int[] buckets = this.histogram.Buckets;
            int n = buckets.Length;
            int bucketSize = this.histogram.BucketSize;
            double bucketMid = 0.5 * bucketSize;

            PathGeometry geometry = new PathGeometry();
            PathFigure figure = new PathFigure();
            bool started = false;

            for (int index = 0; index < n; index++)
            {
                // Bucket centre in value units, then stretched and offset: bucket size 256, index
                // 2, stretch 1.5 and offset -100 give 1.5 × (512 + 128) - 100 = 860.
                double bucketValue = this.stretch * (index * bucketSize + bucketMid) + this.offset;
                if (bucketValue < this.XMin)
                { continue; }

                // With a positive stretch, values grow with index, so the first bucket past XMax
                // ends the loop.
                if (bucketValue > this.XMax)
                { break; }

                double count = buckets[index];
                Point p = this.axisHelper.GetScreenPoint(bucketValue, count);
                if (started)
                {
                    figure.Segments.Add(new LineSegment(p, true));
                    continue;
                }

                // The first bucket inside the window only sets the start point; each later one
                // adds a stroked segment.
                figure.StartPoint = p;
                started = true;
            }

            // If no bucket falls inside the window, the figure is still added, holding only its
            // default start point.
            geometry.Figures.Add(figure);

            return geometry;
        }

        public Path Line
        {
            get { return this.line; }
        }

        public double Offset
        {
            get { return this.offset; }
            set { this.SetOffset(value); }
        }

        public double Stretch
        {
            get { return this.stretch; }
            set { this.SetStretch(value); }
        }

        /// <summary>
        /// Changing XMin or XMax does not rebuild; the new window applies at the next Recalculate.
        /// </summary>
        public double XMin
        {
            get { return this.xMin; }
            set { this.xMin = value; }
        }

        public double XMax
        {
            get { return this.xMax; }
            set { this.xMax = value; }
        }
    }
}
