/*
 * Read side of a memory-mapped file: a validity flag plus byte, ushort and float pointer views.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMemoryMappedFileReader
    {
        Boolean IsValid { get; }

        IBytePointer CreateBytePointer();
        IUShortPointer CreateUShortPointer();
        IFloatPointer CreateFloatPointer();
    }
}
