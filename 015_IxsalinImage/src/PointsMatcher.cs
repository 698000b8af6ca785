namespace Ixsalin.Image
{
    using System;
    using System.Collections.Generic;
    using Ixsalin.Core;

    /// <summary>
    /// Matches the points of one set with the points of another set that is shifted and rotated
    /// relative to it (e.g. the stars of two images of the same field).
    /// </summary>
    /// <remarks>
    /// Every pair of points of the first set is tried against every pair of points of the second set of about
    /// the same separation. Each such couple gives a rotation and shift taking the second set onto the first;
    /// the transforms that bring the most points together (within <see cref="Tolerance"/>) give the matched
    /// pairs, which are handed to the checker, best first, until it accepts one.
    /// </remarks>
    public static class PointsMatcher
    {
        /// <summary>
        /// How close (in pixels) a transformed point must fall to a point of the first set to match it.
        /// </summary>
        public const double Tolerance = 3.0;

        /// <summary>
        /// The smallest separation of two points used to work out a rotation.
        /// </summary>
        private const double MinSeparation = 2.0 * Tolerance;

        /// <summary>
        /// The fewest matched pairs accepted (fewer only when a set has fewer points).
        /// </summary>
        private const int MinMatches = 3;

        /// <summary>
        /// The share of the smaller set's points that must match.
        /// </summary>
        private const double MinMatchFraction = 0.3;

        /// <summary>
        /// A matching of at least this share of the smaller set's points is handed to the checker at once.
        /// </summary>
        private const double GoodMatchFraction = 0.8;

        /// <summary>
        /// The most points of each set used to make trial transforms (all points are used to score them).
        /// </summary>
        private const int MaxBasePoints = 60;

        /// <summary>
        /// The most candidate matchings handed to the checker.
        /// </summary>
        private const int MaxChecks = 10;

        private struct BasePair
        {
            public BasePair(int i, int j, Point2D pi, Point2D pj)
            {
                I = i;
                J = j;
                var v = pj - pi;
                Distance = v.Magnitude();
                Heading = Math.Atan2(v.DY, v.DX);
            }

            public int I;
            public int J;
            public double Distance;
            public double Heading;
        }

        private class Candidate
        {
            public int[] Match;
            public int NmrMatched;
            public double Residual;
            public string Key;
            public bool Checked;
        }

        /// <summary>
        /// Matches the points of the two sets.
        /// </summary>
        /// <param name="points1">The first set of points (the reference).</param>
        /// <param name="points2">The second set of points.</param>
        /// <param name="pointsAreHullOrdered">True when each set is the corners of its convex hull in order round it:
        /// then only neighbouring corners (next and next but one, allowing for a missing corner) are used to make trial transforms.</param>
        /// <param name="checker">Decides whether a set of matched pairs is acceptable.</param>
        /// <returns>Whether a matching was found that the checker accepted.</returns>
        public static bool MatchPoints(IArray<Point2D> points1, IArray<Point2D> points2, bool pointsAreHullOrdered, IMatchedPointsChecker checker)
        {
            if (points1 == null || points2 == null || checker == null)
            {
                return false;
            }

            int n1 = points1.Count;
            int n2 = points2.Count;
            int nMin = Math.Min(n1, n2);
            if (nMin < 2)
            {
                return false;
            }

            int required = Math.Max(MinMatches, (int)Math.Ceiling(MinMatchFraction * nMin));
            required = Math.Min(required, nMin);
            int good = Math.Max(required, (int)Math.Ceiling(GoodMatchFraction * nMin));

            var p1 = points1.CreateArray();
            var p2 = points2.CreateArray();

            var pairs1 = CreateBasePairs(p1, pointsAreHullOrdered);
            var pairs2 = CreateBasePairs(p2, pointsAreHullOrdered);
            if (pairs1.Count == 0 || pairs2.Count == 0)
            {
                return false;
            }
            pairs2.Sort((a, b) => a.Distance.CompareTo(b.Distance));
            var distances2 = new double[pairs2.Count];
            for (int i = 0; i < pairs2.Count; i++)
            {
                distances2[i] = pairs2[i].Distance;
            }

            var grid = new PointGrid(p1, Tolerance);
            var candidates = new Dictionary<string, Candidate>();
            var transformed = new Point2D[n2];

            foreach (var pair1 in pairs1)
            {
                int start = LowerBound(distances2, pair1.Distance - 2.0 * Tolerance);
                for (int k = start; k < pairs2.Count; k++)
                {
                    var pair2 = pairs2[k];
                    if (pair2.Distance > pair1.Distance + 2.0 * Tolerance)
                    {
                        break;
                    }

                    // both ways round: (I -> I, J -> J) and (J -> I, I -> J)
                    for (int way = 0; way < 2; way++)
                    {
                        int from = way == 0 ? pair2.I : pair2.J;
                        double heading2 = way == 0 ? pair2.Heading : pair2.Heading + Math.PI;

                        double rotation = pair1.Heading - heading2;
                        double cos = Math.Cos(rotation);
                        double sin = Math.Sin(rotation);

                        var origin1 = p1[pair1.I];
                        var origin2 = p2[from];
                        double dx = origin1.X - ((origin2.X * cos) - (origin2.Y * sin));
                        double dy = origin1.Y - ((origin2.X * sin) + (origin2.Y * cos));

                        // a quick count first: most trial transforms bring hardly any points together
                        int nmrNear = 0;
                        for (int j = 0; j < n2; j++)
                        {
                            var p = p2[j];
                            var t = new Point2D((p.X * cos) - (p.Y * sin) + dx, (p.X * sin) + (p.Y * cos) + dy);
                            transformed[j] = t;
                            if (grid.AnyWithin(t, Tolerance))
                            {
                                nmrNear++;
                            }
                            else if (nmrNear + (n2 - j - 1) < required)
                            {
                                break;
                            }
                        }
                        if (nmrNear < required)
                        {
                            continue;
                        }

                        var candidate = Score(transformed, p1, grid);
                        if (candidate.NmrMatched < required)
                        {
                            continue;
                        }

                        Candidate existing;
                        if (candidates.TryGetValue(candidate.Key, out existing))
                        {
                            if (candidate.Residual < existing.Residual)
                            {
                                existing.Residual = candidate.Residual;
                            }
                            continue;
                        }
                        candidates.Add(candidate.Key, candidate);

                        // nearly every point agrees: no need to look further if the checker agrees too
                        if (candidate.NmrMatched >= good)
                        {
                            candidate.Checked = true;
                            if (checker.CheckPoints(CreatePairs(candidate, p1, p2)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            if (candidates.Count == 0)
            {
                return false;
            }

            var ranked = new List<Candidate>(candidates.Values);
            ranked.Sort((a, b) =>
            {
                int c = b.NmrMatched.CompareTo(a.NmrMatched);
                return c != 0 ? c : a.Residual.CompareTo(b.Residual);
            });

            int nChecks = Math.Min(MaxChecks, ranked.Count);
            for (int i = 0; i < nChecks; i++)
            {
                if (ranked[i].Checked)
                {
                    continue;
                }

                if (checker.CheckPoints(CreatePairs(ranked[i], p1, p2)))
                {
                    return true;
                }
            }

            return false;
        }

        private static IArray<IPointPair> CreatePairs(Candidate candidate, Point2D[] p1, Point2D[] p2)
        {
            var matchedPairs = new SimpleArray<IPointPair>();
            var match = candidate.Match;
            for (int j = 0; j < match.Length; j++)
            {
                if (match[j] >= 0)
                {
                    matchedPairs.Add(new PointPair(p1[match[j]], p2[j]), false);
                }
            }
            return matchedPairs;
        }

        private static List<BasePair> CreateBasePairs(Point2D[] points, bool pointsAreHullOrdered)
        {
            var pairs = new List<BasePair>();
            int n = Math.Min(points.Length, MaxBasePoints);

            if (pointsAreHullOrdered && n > 3)
            {
                for (int i = 0; i < n; i++)
                {
                    AddBasePair(pairs, points, i, (i + 1) % n);
                    AddBasePair(pairs, points, i, (i + 2) % n);
                }
                return pairs;
            }

            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    AddBasePair(pairs, points, i, j);
                }
            }
            return pairs;
        }

        private static void AddBasePair(List<BasePair> pairs, Point2D[] points, int i, int j)
        {
            var pair = new BasePair(i, j, points[i], points[j]);
            if (pair.Distance >= MinSeparation)
            {
                pairs.Add(pair);
            }
        }

        /// <summary>
        /// Matches each transformed point of the second set with the nearest free point of the first set
        /// within the tolerance, closest pairs first.
        /// </summary>
        private static Candidate Score(Point2D[] transformed, Point2D[] points1, PointGrid grid)
        {
            var links = new List<KeyValuePair<double, long>>();
            for (int j = 0; j < transformed.Length; j++)
            {
                grid.AddWithin(j, transformed[j], Tolerance, links);
            }
            links.Sort((a, b) => a.Key.CompareTo(b.Key));

            var match = new int[transformed.Length];
            for (int j = 0; j < match.Length; j++)
            {
                match[j] = -1;
            }
            var used = new bool[points1.Length];

            int nMatched = 0;
            double residual = 0;
            foreach (var link in links)
            {
                int j = (int)(link.Value >> 32);
                int i = (int)(link.Value & 0xFFFFFFFF);
                if (match[j] >= 0 || used[i])
                {
                    continue;
                }
                match[j] = i;
                used[i] = true;
                nMatched++;
                residual += link.Key * link.Key;
            }

            var key = new System.Text.StringBuilder(4 * match.Length);
            for (int j = 0; j < match.Length; j++)
            {
                key.Append(match[j]).Append(',');
            }

            return new Candidate
            {
                Match = match,
                NmrMatched = nMatched,
                Residual = nMatched > 0 ? residual / nMatched : double.MaxValue,
                Key = key.ToString(),
            };
        }

        /// <summary>
        /// The index of the first value not less than the given value (values sorted ascending).
        /// </summary>
        private static int LowerBound(double[] values, double value)
        {
            int lo = 0;
            int hi = values.Length;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (values[mid] < value)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }
            return lo;
        }

        /// <summary>
        /// The points of a set binned into square cells (of at least the search radius), to find the points near a position quickly.
        /// </summary>
        private class PointGrid
        {
            private const int MaxCellsPerSide = 512;

            private readonly Point2D[] points;
            private readonly double minX;
            private readonly double minY;
            private readonly double cellSize;
            private readonly int nmrX;
            private readonly int nmrY;
            private readonly int[] first;
            private readonly int[] next;

            public PointGrid(Point2D[] points, double radius)
            {
                this.points = points;

                double maxX = double.MinValue, maxY = double.MinValue;
                this.minX = double.MaxValue;
                this.minY = double.MaxValue;
                foreach (var p in points)
                {
                    this.minX = Math.Min(this.minX, p.X);
                    this.minY = Math.Min(this.minY, p.Y);
                    maxX = Math.Max(maxX, p.X);
                    maxY = Math.Max(maxY, p.Y);
                }

                double span = Math.Max(maxX - this.minX, maxY - this.minY);
                this.cellSize = Math.Max(Math.Max(radius, 1.0), span / MaxCellsPerSide);
                this.nmrX = (int)((maxX - this.minX) / this.cellSize) + 1;
                this.nmrY = (int)((maxY - this.minY) / this.cellSize) + 1;

                this.first = new int[this.nmrX * this.nmrY];
                for (int c = 0; c < this.first.Length; c++)
                {
                    this.first[c] = -1;
                }
                this.next = new int[points.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    int c = (this.CellY(points[i].Y) * this.nmrX) + this.CellX(points[i].X);
                    this.next[i] = this.first[c];
                    this.first[c] = i;
                }
            }

            /// <summary>
            /// Whether any point lies within the radius of the position.
            /// </summary>
            public bool AnyWithin(Point2D position, double radius)
            {
                double r2 = radius * radius;
                int cx = this.CellX(position.X);
                int cy = this.CellY(position.Y);
                for (int y = Math.Max(cy - 1, 0); y <= Math.Min(cy + 1, this.nmrY - 1); y++)
                {
                    for (int x = Math.Max(cx - 1, 0); x <= Math.Min(cx + 1, this.nmrX - 1); x++)
                    {
                        for (int i = this.first[(y * this.nmrX) + x]; i >= 0; i = this.next[i])
                        {
                            double dx = this.points[i].X - position.X;
                            double dy = this.points[i].Y - position.Y;
                            if ((dx * dx) + (dy * dy) <= r2)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Adds a link (distance, j and the point's index) for every point within the radius of the position.
            /// </summary>
            public void AddWithin(int j, Point2D position, double radius, List<KeyValuePair<double, long>> links)
            {
                int cx = this.CellX(position.X);
                int cy = this.CellY(position.Y);
                for (int y = Math.Max(cy - 1, 0); y <= Math.Min(cy + 1, this.nmrY - 1); y++)
                {
                    for (int x = Math.Max(cx - 1, 0); x <= Math.Min(cx + 1, this.nmrX - 1); x++)
                    {
                        for (int i = this.first[(y * this.nmrX) + x]; i >= 0; i = this.next[i])
                        {
                            double d = position.DistanceTo(this.points[i]);
                            if (d <= radius)
                            {
                                links.Add(new KeyValuePair<double, long>(d, ((long)j << 32) | (uint)i));
                            }
                        }
                    }
                }
            }

            // cells outside the grid are clamped just outside it, so that they reach no point
            private int CellX(double x)
            {
                double c = Math.Floor((x - this.minX) / this.cellSize);
                return c < -2 ? -2 : (c > this.nmrX + 1 ? this.nmrX + 1 : (int)c);
            }

            private int CellY(double y)
            {
                double c = Math.Floor((y - this.minY) / this.cellSize);
                return c < -2 ? -2 : (c > this.nmrY + 1 ? this.nmrY + 1 : (int)c);
            }
        }
    }
}
