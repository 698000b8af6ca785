/*
 * Holds a reusable PathGeometry, made of one figure and an array of line segments, for subclasses
 * that redraw polylines often. Subclasses call SetNmrLineSegments before filling, set
 * figure.StartPoint and each segment's Point, then return geometry.
 */
using System.Windows.Media;
using System.Windows;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A base class that creates line segments.
    /// </summary>
    internal class PathGeometryCreatorBase
    {
        protected PathGeometry geometry;
        protected PathFigure figure;
        protected LineSegment[] lineSegments;
        protected Point[] points;

        /// <summary>
        /// Sets the number of line segments - sets off a full method for creating a new path geometry if this value is bigger than the current figure
        /// </summary>
        /// <param name="n">the number of required lines in the path geometry</param>
        protected void SetNmrLineSegments(int n)
        {
            // The existing geometry is kept when it already has at least n segments, so redraws of
            // the same or smaller size allocate nothing; only a larger n builds a new geometry,
            // figure and arrays.
            if (this.lineSegments != null && this.lineSegments.Length >= n)
                return;
            geometry = new PathGeometry();
            figure = new PathFigure();
            lineSegments =  new LineSegment[n];
            points = new Point[n];

            for (int i = 0; i < n; i ++)
            {
                points[i] = new Point();
                LineSegment lineSegment = new LineSegment();
                lineSegments[i] = lineSegment;
                figure.Segments.Add(lineSegment);
            }
            geometry.Figures.Add(figure);
        }
    }
}
