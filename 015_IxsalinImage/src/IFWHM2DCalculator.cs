/*
 * Computes the vertical and horizontal FWHM profiles of a pixel list at the given x, y position.
 */
namespace Ixsalin.Image
{
	public interface IFWHM2DCalculator
	{
		IFWHM2D Calculate(IPixelList pixels, int x, int y);
	}
}
