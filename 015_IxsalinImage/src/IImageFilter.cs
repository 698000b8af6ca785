/*
 * Image filtering front end: a pre-filter image input, the pre-filtered image and the resulting
 * bitmap, editable filters, and a switch to back the bitmap with a memory-mapped file.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageFilter
	{
		ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get; }
		ISmartHandler<IImage> PreFilter { get; }
		ISmartHandler<IIxsalinBitmap> Bitmap { get; }
		IImageFiltersEditor Filters { get; }
		ISetableSmartHandler<bool> UseMemoryMappedFileForBitmap { get; }
	}
}
