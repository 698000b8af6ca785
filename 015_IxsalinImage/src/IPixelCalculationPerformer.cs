/*
 * Runs a calculation over a double pixel array and returns a result of type T.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelCalculationPerformer<T>
    {
        T Perform(Double[] pixels);
    }
}
