/*
 * Factory contract that builds a bitmap editor from a memory-mapped file factory.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IOSHelperImage
    {
        IIxsalinBitmapEditor CreateBitmapEditor(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory);
    }
}
