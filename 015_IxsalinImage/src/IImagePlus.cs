/*
 * An image bundled with its FWHM, raw stars, and quality and alignment intermediate results. Clone
 * returns another IImagePlus.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImagePlus
	{
		IImagePlus Clone();

		IImage Image { get; }
		double FWHM { get; }
		IArray<IImageStar> RawStars { get; }
		IImageQualityEvaluatorIntermediateResults QualityResults { get; }
		IImageAlignCalculatorIntermediateResults AlignResults { get; }
	}
}
