/*
 * Same calculation shape as the double version, but over 16-bit unsigned pixels.
 */
using System;

namespace Ixsalin.Image
{
    public interface IPixelCalculationPerformer16<T>
    {
        T Perform(UInt16[] pixels);
    }
}
