/*
 * Represents a plane as a*x + b*y + c*z + d = 0, built either from three points or from a point
 * and a normal. It caches the length pythag from Equation.Pythag and the unit normal for distance
 * and angle queries. The IsOnPlane extension treats a point as lying on the plane when its
 * distance compares equal to zero within tol.
 */
using System;

namespace Ixsalin.Core
{
    public static class IPlaneExtender
    {
        public static Boolean IsOnPlane(this IPlane plane, IPoint3D point, Double tol = 0.0001)
        {
            return Equation.Compare(plane.DistanceFromPlane(point), 0, tol) == InEquality.Equal;
        }
    }

    public class Plane : IPlane
    {
        private Double a;
        private Double b;
        private Double c;
        private Double d;
        private Double pythag;

        private IPoint3D uNormal;
        public IPoint3D Normal { get { return uNormal; } }
        public Double Pythag { get { return pythag; } }

        public Plane(IPoint3D one, IPoint3D two, IPoint3D three)
        {
            Set(one, two, three);
        }

        public Plane(IPoint3D point, IPoint3D normal)
        {
            SetNormal(point, normal);
        }

        public void Set(IPoint3D one, IPoint3D two, IPoint3D three)
        {
            IPoint3D A = IPoint3DExtender.Minus(two, one);
            IPoint3D B = IPoint3DExtender.Minus(three, one);
            IPoint3D N = A.CrossProduct(B);
            a = N.X;
            b = N.Y;
            c = N.Z;
            // d is chosen so that point one satisfies the equation.
            d = -(a * one.X + b * one.Y + c * one.Z);
            pythag = Equation.Pythag(a, b, c);
            uNormal = new Point3D(a / pythag, b / pythag, c / pythag);
        }

        public void SetNormal(IPoint3D point, IPoint3D normal)
        {
            a = normal.X;
            b = normal.Y;
            c = normal.Z;
            // Point (0,0,2) with normal (0,0,3) gives a=0, b=0, c=3 and d=-6, which is the plane
            // 3z - 6 = 0.
            d = -a * point.X - b * point.Y - c * point.Z;
            pythag = Equation.Pythag(a, b, c);
            uNormal = new Point3D(a / pythag, b / pythag, c / pythag);
        }

        public Angle AngleBetweenPlane(IPlane plane)
        {
            // Math.Acos returns 0 to π, so opposite normals give π rather than 0, and a rounded
            // dot product just above 1 gives NaN.
            return Angle.FromRadians(Math.Acos(plane.Normal.DotProduct(uNormal)));
        }

        public Double DistanceFromPlane(IPoint3D point, Boolean abs = true)
        {
            // With abs false, the sign of the result tells which side of the plane the point lies
            // on.
            Double dist = (a * point.X + b * point.Y + c * point.Z + d) / pythag;
            if (!abs) return dist;
            return dist < 0 ? -dist : dist;
        }

        public IPoint3D FindPointOnPlaneXY(Double x, Double y)
        {
            // Solves the equation for z, which divides by zero when c is 0. For the plane above,
            // any x and y give z = 6/3 = 2.
            Double z = -(a * x + b * y + d) / c;
            return new Point3D(x, y, z);
        }
    }
}
