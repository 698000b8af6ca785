namespace Ixsalin.Image
{
    using System.Collections.Generic;
    using Ixsalin.Core;

    /// <summary>
    /// Calculates the convex hull of a set of points (monotone chain).
    /// </summary>
    public static class ConvexHullCalculator
    {
        private class ConvexHull : IConvexHull
        {
            public ConvexHull(IArray<Point2D> points, IArray<Point2D> internalPoints)
            {
                this.Points = points;
                this.InternalPoints = internalPoints;
            }

            public IArray<Point2D> Points { get; private set; }

            public IArray<Point2D> InternalPoints { get; private set; }
        }

        /// <summary>
        /// Calculates the convex hull of the given points. Points lying on a hull edge between two corners,
        /// and repeats of a corner, count as internal points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>The hull corners in order round it, and the remaining points in their original order.</returns>
        public static IConvexHull Calculate(IArray<Point2D> points)
        {
            var hull = new SimpleArray<Point2D>();
            var internalPoints = new SimpleArray<Point2D>();

            int count = points == null ? 0 : points.Count;
            if (count == 0)
            {
                return new ConvexHull(hull, internalPoints);
            }

            // sort the indices by x then y
            var order = new List<int>(count);
            for (int i = 0; i < count; i++)
            {
                order.Add(i);
            }
            order.Sort((a, b) =>
            {
                var pa = points[a];
                var pb = points[b];
                int c = pa.X.CompareTo(pb.X);
                if (c != 0)
                {
                    return c;
                }
                c = pa.Y.CompareTo(pb.Y);
                return c != 0 ? c : a.CompareTo(b);
            });

            // drop repeated points (they are internal)
            var unique = new List<int>(count);
            foreach (int index in order)
            {
                if (unique.Count > 0)
                {
                    var last = points[unique[unique.Count - 1]];
                    var p = points[index];
                    if (last.X == p.X && last.Y == p.Y)
                    {
                        continue;
                    }
                }
                unique.Add(index);
            }

            var onHull = new bool[count];
            var corners = new List<int>();

            if (unique.Count < 3)
            {
                corners.AddRange(unique);
            }
            else
            {
                int n = unique.Count;
                var chain = new int[2 * n];
                int k = 0;

                // lower chain
                for (int i = 0; i < n; i++)
                {
                    while (k >= 2 && Cross(points[chain[k - 2]], points[chain[k - 1]], points[unique[i]]) <= 0)
                    {
                        k--;
                    }
                    chain[k++] = unique[i];
                }

                // upper chain
                int lowerCount = k + 1;
                for (int i = n - 2; i >= 0; i--)
                {
                    while (k >= lowerCount && Cross(points[chain[k - 2]], points[chain[k - 1]], points[unique[i]]) <= 0)
                    {
                        k--;
                    }
                    chain[k++] = unique[i];
                }

                // the last point repeats the first
                for (int i = 0; i < k - 1; i++)
                {
                    corners.Add(chain[i]);
                }
            }

            foreach (int index in corners)
            {
                onHull[index] = true;
                hull.Add(points[index], false);
            }

            for (int i = 0; i < count; i++)
            {
                if (!onHull[i])
                {
                    internalPoints.Add(points[i], false);
                }
            }

            return new ConvexHull(hull, internalPoints);
        }

        /// <summary>
        /// The z component of (a - o) x (b - o): positive when o, a, b turn anticlockwise.
        /// </summary>
        private static double Cross(Point2D o, Point2D a, Point2D b)
        {
            return ((a.X - o.X) * (b.Y - o.Y)) - ((a.Y - o.Y) * (b.X - o.X));
        }
    }
}
