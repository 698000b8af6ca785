/*
 * Two value types for 2D geometry: Point2D is a position and DPoint2D a displacement. The
 * operators keep the two kinds apart: a point plus or minus a displacement is a point, and a point
 * minus a point is a displacement, so (5,3) - (2,1) gives DPoint2D(3,2). Headings are Math.Atan2
 * results in radians passed to Angle.
 */
using System;

namespace Ixsalin.Core
{
    public struct Point2D
    {
        public static Point2D operator +(Point2D point, DPoint2D toAdd)
        {
            return new Point2D(point.X + toAdd.DX, point.Y + toAdd.DY);
        }

        public static Point2D operator -(Point2D point, DPoint2D toSubtract)
        {
            return new Point2D(point.X - toSubtract.DX, point.Y - toSubtract.DY);
        }

        public static DPoint2D operator -(Point2D one, Point2D two)
        {
            return new DPoint2D(one.X - two.X, one.Y - two.Y);
        }

        /// <summary>
        /// Unlike the minus operator, this returns the difference typed as a point.
        /// </summary>
        public Point2D DiffAsPoint(Point2D two)
        {
            return new Point2D(x - two.X, y - two.Y);
        }

        public Double DistanceTo(Point2D two)
        {
            return Equation.Pythag(x - two.X, y - two.Y);
        }

        public Angle CalcAngleFromOrigin()
        {
            // Atan2(y, x) lies between -π and π from the positive x axis, and (0,0) gives 0.
            return new Angle(Math.Atan2(y, x));
        }

        public Angle HeadingTo(Point2D two)
        {
            // The heading points from this point toward two, so from (0,0) to (0,1) it is
            // atan2(1,0) = π/2.
            return (two - this).CalcHeading();
        }

        public Double DistanceFromOrigin()
        {
            return Equation.Pythag(x, y);
        }

        public Point2D RotateAboutOriginCW(Angle angle)
        {
            // This undoes RotateAboutOrigin: with Cos 0 and Sin 1, (1,0) goes to (0,-1).
            Double x2 = x * angle.Cos + y * angle.Sin;
            Double y2 = y * angle.Cos - x * angle.Sin;
            return new Point2D(x2, y2);
        }

        public Point2D RotateAboutOrigin(Angle angle)
        {
            // With Cos 0 and Sin 1, (1,0) goes to (0,1).
            Double x2 = x * angle.Cos - y * angle.Sin;
            Double y2 = x * angle.Sin + y * angle.Cos;
            return new Point2D(x2, y2);
        }

        public DPoint2D CreateDPoint()
        {
            return new DPoint2D(x, y);
        }

        public override String ToString()
        {
            // ToString uses two decimals and a space after the comma, while Print uses one decimal
            // and no space, so (1.234, 5) gives "1.23, 5.00" and "1.2,5.0".
            return String.Format("{0:f2}, {1:f2}", x, y);
        }

        public String Print()
        {
            return String.Format("{0:f1},{1:f1}", x, y);
        }

        private Double x;
        private Double y;

        public Point2D(Double x, Double y)
        {
            this.x = x;
            this.y = y;
        }

        public Double X { get { return x; } }
        public Double Y { get { return y; } }

        public static Point2D Zero { get { return new Point2D(0, 0); } }
    }

    public struct DPoint2D
    {
        public static DPoint2D operator +(DPoint2D one, DPoint2D two)
        {
            return new DPoint2D(one.DX + two.DX, one.DY + two.DY);
        }

        public static DPoint2D operator -(DPoint2D one, DPoint2D two)
        {
            return new DPoint2D(one.DX - two.DX, one.DY - two.DY);
        }

        /// <summary>
        /// Turns the displacement into the point that lies that far from the origin; CreateDPoint
        /// does the reverse.
        /// </summary>
        public Point2D CreatePoint()
        {
            return new Point2D(dx, dy);
        }

        public Angle CalcHeading()
        {
            return new Angle(Math.Atan2(dy, dx));
        }

        public Double Magnitude()
        {
            return Equation.Pythag(dx, dy);
        }

        public override String ToString()
        {
            return String.Format("{0:f2}, {1:f2}", dx, dy);
        }

        /// <summary>
        /// A result of zero means the two displacements are perpendicular, for example (1,0)·(0,5)
        /// = 0.
        /// </summary>
        public Double Dot(DPoint2D two)
        {
            return dx * two.dx + dy * two.dy;
        }

        private Double dx;
        private Double dy;

        public DPoint2D(Double dx, Double dy)
        {
            this.dx = dx;
            this.dy = dy;
        }

        public Double DX { get { return dx; } }
        public Double DY { get { return dy; } }

        public static DPoint2D Zero { get { return new DPoint2D(0, 0); } }
    }
}
