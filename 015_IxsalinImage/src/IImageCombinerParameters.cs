/*
 * Parameters for combining images: an image number, size, pixel combine type and how combining
 * failures are handled.
 */
namespace Ixsalin.Image
{
	public interface IImageCombinerParameters
	{
		int ImageNumber { get; }
		int Width { get; }
		int Height { get; }
		PixelCombineType PixelCombineType { get; }
		ImageCombineFailType ImageCombineFailType { get; }
	}
}
