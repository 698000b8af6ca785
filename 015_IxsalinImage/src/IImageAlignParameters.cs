/*
 * Alignment result: a rotation about a centre, a shift and a scale factor.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageAlignParameters
	{
		Angle Rotation { get; }
		Point2D CentreOfRotation {get;}
		DPoint2D Shift { get; }
		double Scale { get; }
	}
}
