/*
 * Rates image quality from a star list and also gives out the intermediate star groups.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageQualityEvaluator
	{
		ImageQuality Evaluate(IArray<IImageStar> stars, out IImageQualityEvaluatorIntermediateResults results);
	}
}
