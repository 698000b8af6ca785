/*
 * Pairs a vertical and a horizontal FWHM profile into one two-dimensional result.
 */
namespace Ixsalin.Image
{
	public interface IFWHM2D
	{
		IFWHM Vertical { get; }
		IFWHM Horizontal { get; }
	}
}
