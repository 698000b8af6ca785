/*
 * Message header that carries class and method IDs plus its raw bytes.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMessageHeader
    {
        Int32 ClassID { get; }
        Int32 MethodID { get; }
        IArray<Byte> Bytes { get; }
    }
}
