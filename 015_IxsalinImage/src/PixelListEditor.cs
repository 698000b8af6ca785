/*
 * Returns an in-memory pixel list when the factory is null, ignoring fileName, and otherwise a
 * list memory-mapped to fileName.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class PixelListEditor
	{
        public static IPixelListEditor GetPixelListEditor(IIxsalinMemoryMappedFileFactory mmfFactory, string fileName)
        {
            if (mmfFactory == null)
            {
                return new PixelList();
            }
            return new MemoryMappedPixelList(mmfFactory, fileName);
        }
	}
}
