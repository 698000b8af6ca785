using System;

namespace Ixsalin.Core
{
    #region IPoint3D
    /// <summary>
    /// A point (or vector) in 3D.
    /// </summary>
    public interface IPoint3D
    {
        double X { get; }
        double Y { get; }
        double Z { get; }

        /// <summary>
        /// this x other.
        /// </summary>
        IPoint3D CrossProduct(IPoint3D other);

        /// <summary>
        /// this . other.
        /// </summary>
        double DotProduct(IPoint3D other);
    }

    /// <summary>
    /// An immutable point in 3D.
    /// </summary>
    public class Point3D : IPoint3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public IPoint3D CrossProduct(IPoint3D other)
        {
            return new Point3D(
                Y * other.Z - Z * other.Y,
                Z * other.X - X * other.Z,
                X * other.Y - Y * other.X);
        }

        public double DotProduct(IPoint3D other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", X, Y, Z);
        }
    }

    /// <summary>
    /// Arithmetic on <see cref="IPoint3D"/>.
    /// </summary>
    public static class IPoint3DExtender
    {
        /// <summary>
        /// The vector from two to one, one - two.
        /// </summary>
        public static IPoint3D Minus(this IPoint3D one, IPoint3D two)
        {
            return new Point3D(one.X - two.X, one.Y - two.Y, one.Z - two.Z);
        }
    }
    #endregion

    #region IPlane
    /// <summary>
    /// A plane ax + by + cz + d = 0 in 3D.
    /// </summary>
    public interface IPlane
    {
        /// <summary>
        /// The unit normal.
        /// </summary>
        IPoint3D Normal { get; }

        /// <summary>
        /// The length of the normal (a, b, c) the plane was built with.
        /// </summary>
        Double Pythag { get; }

        void Set(IPoint3D one, IPoint3D two, IPoint3D three);
        void SetNormal(IPoint3D point, IPoint3D normal);
        Angle AngleBetweenPlane(IPlane plane);

        /// <summary>
        /// The distance of point from the plane; signed when abs is false.
        /// </summary>
        Double DistanceFromPlane(IPoint3D point, Boolean abs = true);

        IPoint3D FindPointOnPlaneXY(Double x, Double y);
    }
    #endregion

    #region Pairs
    /// <summary>
    /// Two points and the distance between them.
    /// </summary>
    public interface IPointPair
    {
        Point2D One { get; }
        Point2D Two { get; }
        double Distance { get; }
    }

    /// <summary>
    /// An eigenvalue with its eigenvector.
    /// </summary>
    public interface IEigenPair
    {
        Double Value { get; }
        IVector Vector { get; }
    }
    #endregion
}
