/*
 * The filter objects themselves. The editor variant redeclares PixelStretcher with new so that it
 * returns the editable stretcher type.
 */
namespace Ixsalin.Image
{
	public interface IImageFilters
	{
		IPixelStretcher PixelStretcher { get; }
		IColourBalance ColourBalance { get; }
		ISaturationFilter Saturation { get; }
		IImageFilterDisplayInfo DisplayInfo { get; }
	}
	public interface IImageFiltersEditor : IImageFilters
	{
		new IPixelStretcherEditor PixelStretcher { get; }
	}

}
