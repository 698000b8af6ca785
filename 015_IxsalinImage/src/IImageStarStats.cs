/*
 * A star with its FWHM and whether that result is valid.
 */
namespace Ixsalin.Image
{
	public interface IImageStarStats
	{
		IImageStar Star { get; }
		bool IsValid { get; }
		double FWHM { get; }
	}
}
