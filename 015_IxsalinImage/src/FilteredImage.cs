/*
 * Pairs an image's type and details, which Set replaces together, with a memory-mapped file named
 * "FilteredImage-FilterBytes"; without a factory, FilterBytes is null.
 */
namespace Ixsalin.Image
{
    public class FilteredImage : IFilteredImage
    {
        public FilteredImage(Ixsalin.Core.IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            FilterBytes = mmfFactory?.Create("FilteredImage-FilterBytes");
        }

        public void Set(ImageType imageType, IImageDetails imageDetails)
        {
            ImageType = imageType;
            ImageDetails = imageDetails;
        }

        public Core.IIxsalinMemoryMappedFile FilterBytes { get; private set; }

        public ImageType ImageType { get; private set; }

        public IImageDetails ImageDetails { get; private set; }
    }
}
