using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Same range calculation shape, over 16-bit unsigned pixels.
    /// </summary>
    public delegate T PixelCalcFunc16<T>(UInt16[] pixels, int start, int end);
}
