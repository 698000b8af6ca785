/*
 * A message is a header, body bytes and a footer, each exposing raw bytes.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMessage
    {
        IIxsalinMessageHeader Header { get; }
        IArray<Byte> Bytes { get; }
        IIxsalinMessageFooter Footer { get; }
    }
}
