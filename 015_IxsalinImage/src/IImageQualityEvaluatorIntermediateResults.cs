/*
 * The stars split by the evaluator into massive, regular, irregular and small groups.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageQualityEvaluatorIntermediateResults
	{	
		IArray<IImageStar> MassiveStars { get; }
		IArray<IImageStar> RegularStars { get; }
		IArray<IImageStar> IrregularStars { get; }
		IArray<IImageStar> SmallStars { get; }
	}
}
