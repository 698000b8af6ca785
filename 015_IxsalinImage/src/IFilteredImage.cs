/*
 * Filtering output: the filtered bytes in a memory-mapped file, plus the image type and details.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFilteredImage
	{
		IIxsalinMemoryMappedFile FilterBytes { get; }
		ImageType ImageType { get; }
		IImageDetails ImageDetails { get; }
	}
}
