using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageAlignCalculatorItermediateImageResults
	{
		IArray<IImageStar> RawStars { get; }
		IArray<IHotPixel> HotPixels { get; }
		IArray<IImageStar> UsefullStars { get; }
		IConvexHull ConvexHull { get; }
	}

	public interface IImageAlignCalculatorItermediateResults
	{
		IImageAlignCalculatorItermediateImageResults Image1
		{
			get;
		}
		IImageAlignCalculatorItermediateImageResults Image2
		{
			get;
		}
		IArray<IStarPair> Pairs { get; }
		IImageAlignParameters AlignParams { get; }

	}
}
