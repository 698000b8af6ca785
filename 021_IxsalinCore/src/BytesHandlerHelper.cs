/*
 * Calls a byte handler once through a local copy, does nothing when it is null, and swallows any
 * exception it throws.
 */
using System;

namespace Ixsalin.Core
{
    public static class BytesHandlerHelper
    {
        public static void FireHandler(BytesHandler handler, IArray<byte> bytes)
        {
            var h = handler;
            if (h == null)
            {
                return;
            }

            try
            {
                h(bytes);
            }
            catch (Exception)
            {
            }
        }
    }
}
