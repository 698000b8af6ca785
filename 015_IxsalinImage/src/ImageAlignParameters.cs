/*
 * An immutable set of alignment values: a rotation about a centre, a shift and a scale, all fixed
 * at construction. Empty is one shared instance meaning no change: zero angle, zero centre and
 * shift, scale 1.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageAlignParameters : IImageAlignParameters
    {
        private static ImageAlignParameters empty = new ImageAlignParameters(Angle.Zero, Point2D.Zero, DPoint2D.Zero, 1.0);
        public static IImageAlignParameters Empty
        {
            get { return empty; }
        }

        public ImageAlignParameters(Angle rotation, Point2D centreOfRotation, DPoint2D shift, double scale)
        {
            Rotation = rotation;
            CentreOfRotation = centreOfRotation;
            Shift = shift;
            Scale = scale;
        }

        public Angle Rotation
        {
            get;
            private set;
        }

        public Point2D CentreOfRotation
        {
            get;
            private set;
        }

        public DPoint2D Shift
        {
            get;
            private set;
        }

        public double Scale
        {
            get;
            private set;
        }
    }
}
