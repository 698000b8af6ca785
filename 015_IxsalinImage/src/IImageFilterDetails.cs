/*
 * Groups the filter settings for an image: stretch, colour balance, saturation and display info.
 */
namespace Ixsalin.Image
{
	public interface IImageFilterDetails
	{
		IPixelStretcherInfo PixelStretcher { get; }
		IColourBalanceDetails ColourBalance { get; }
		ISaturationFilterDetails Saturation { get; }
		IImageFilterDisplayInfo DisplayInfo { get; }
	}
}
