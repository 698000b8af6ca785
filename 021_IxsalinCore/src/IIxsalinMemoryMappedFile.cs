/*
 * Resizable memory-mapped buffer that can copy another file's contents and hands out byte, ushort
 * or float pointer views.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMemoryMappedFile
    {
        Int32 Size { get; }
        void SetSize(Int32 nBytes);

        void Shutdown();

        void CopyFrom(IIxsalinMemoryMappedFile file);

        IBytePointer CreateBytePointer();
        IUShortPointer CreateUShortPointer();
        IFloatPointer CreateFloatPointer();
    }
}
