/*
 * Computes alignment between two images. Returns a bool and gives out both the parameters and the
 * intermediate results. Star lists for either image are optional and default to null.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageAlignCalculator
	{
		void Reset();

		bool Calculate(
			IImage one, 
			IImage two, 
			out IImageAlignParameters param,
			out IImageAlignCalculatorIntermediateResults results,
			IArray<IImageStar> oneStars = null,
			IArray<IImageStar> twoStars = null);

	}
}
