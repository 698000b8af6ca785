/*
 * Three delegate shapes for callbacks taking a message, an error, or bytes.
 */
using System;

namespace Ixsalin.Core
{
    public delegate void IxsalinMessageHandler(IIxsalinMessage message);
    public delegate void ErrorHandler(IError error);
    public delegate void BytesHandler(IArray<Byte> bytes);
}
