/*
 * Applies a pixel setter over a width-by-height image, with overloads for double and for 16-bit
 * pixels.
 */
using System;

namespace Ixsalin.Image
{
    public interface IPixelSetterPerformer2
    {
        double[] Perform(double[] original, int width, int height, IPixelSetter pixelSetter);
        UInt16[] Perform(UInt16[] original, int width, int height, IPixelSetter pixelSetter);
    }
}
