using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Calculation over a start-to-end range of a double pixel array.
    /// </summary>
    public delegate T PixelCalcFunc<T>(Double[] pixels, int start, int end);
}
