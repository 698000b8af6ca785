/*
 * Message trailer that exposes only its raw bytes.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMessageFooter
    {
        IArray<Byte> Bytes { get; }
    }
}
