/*
 * Being a const, 50000 is compiled into each caller, so changing it needs those callers rebuilt.
 */
using System;

namespace Ixsalin.Image
{
    public static class ImageConstants
    {
        public const Int32 ImageSaturationValue = 50000;
    }
}
