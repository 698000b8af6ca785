/*
 * Bundles an image with the filter details for it and whether the image is new.
 */
namespace Ixsalin.Image
{
	public interface IFilterInfo
	{
		IImage Image { get; }
		IImageFilterDetails FilterDetails { get; }
		bool IsNewImage { get; }
	}
}
