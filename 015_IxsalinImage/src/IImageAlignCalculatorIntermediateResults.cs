/*
 * Intermediate alignment data. For each image it holds raw stars, hot pixels, useful stars and a
 * convex hull. Across both images it holds the star pairs and the alignment parameters.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageAlignCalculatorIntermediateImageResults
	{
		IArray<IImageStar> RawStars { get; }
		IArray<IHotPixel> HotPixels { get; }
		IArray<IImageStar> UsefulStars { get; }
		IConvexHull ConvexHull { get; }
	}

	public interface IImageAlignCalculatorIntermediateResults
	{
		IImageAlignCalculatorIntermediateImageResults Image1
		{
			get;
		}
		IImageAlignCalculatorIntermediateImageResults Image2
		{
			get;
		}
		IArray<IStarPair> Pairs { get; }
		IImageAlignParameters AlignParams { get; }

	}
}
