/*
 * Turns a double[] pixel array into one value of type T0.
 */
using System;
using App.Imaging;

namespace App.Imaging
{
    public interface IPixelConverter<T0>
    {
        T0 Convert(double[] pixels);
    }
}
