using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The convex hull of a set of points.
    /// </summary>
    public interface IConvexHull
    {
        /// <summary>
        /// The points on the hull, in order round it (anticlockwise in x/y axes).
        /// </summary>
        IArray<Point2D> Points { get; }

        /// <summary>
        /// The points of the set that are not on the hull.
        /// </summary>
        IArray<Point2D> InternalPoints { get; }
    }
}
