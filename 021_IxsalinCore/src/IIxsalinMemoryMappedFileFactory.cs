/*
 * Creates a memory-mapped file object for a given file name.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMemoryMappedFileFactory
    {
        IIxsalinMemoryMappedFile Create(String fileName);
    }
}
