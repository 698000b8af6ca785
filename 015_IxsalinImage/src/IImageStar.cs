/*
 * A star in an image: position, radius, width, height and its X start and end.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageStar
	{
		Point2D Position { get; }
		double Radius { get; }
		double Width { get; }
		double Height { get; }
		double XStart { get; }
		double XEnd { get; }
	}
}
