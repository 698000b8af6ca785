/*
 * Bundles a pre-filtered image, whether it is new, the filter details and the filtered output.
 */
namespace Ixsalin.Image
{
	public interface IImageFilterThreadData
	{
		IPreFilteredImage PreImage { get; }
		bool PreImageIsNew { get; }
		IImageFilterDetails FilterDetails { get; }
		
		IFilteredImage FilteredImage { get; }
	}
}
