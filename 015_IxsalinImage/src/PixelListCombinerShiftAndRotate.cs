using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Adds an image to a stack, shifting and rotating it onto the stack with the align parameters
    /// (which take a point of the image onto the stack: shift, then rotate about the centre of rotation, then scale about it).
    /// Each stack pixel takes the image's value at the matching point (interpolated between the four pixels round it)
    /// into its running mean; stack pixels that the moved image does not cover keep their value.
    /// </summary>
    public class PixelListCombinerShiftAndRotate : IPixelListCombiner
    {
        static IPixelListCombiner standard = new PixelListCombinerShiftAndRotate();
        static public IPixelListCombiner Standard
        {
            get { return standard; }
        }

        public PixelListCombinerShiftAndRotate()
        {
        }

        public unsafe void Combine(
            IFloatPointer stack,
            IUShortPointer toAdd,
            IStats stats,
            IImageAlignParameters alignParameters,
            IImageCombinerParameters combineParameters)
        {
            var p = stack.Pointer;
            var pArr = toAdd.Pointer;
            var width = combineParameters.Width;
            var height = combineParameters.Height;

            var imageNumber = Math.Max(combineParameters.ImageNumber, 1);
            var pixelCombineType = combineParameters.PixelCombineType;
            var sigma = (float)(1.0 * stats.SD);
            var n = 1f / imageNumber;

            // the inverse of the align transform takes a stack pixel back to the image
            var align = alignParameters ?? ImageAlignParameters.Empty;
            var scale = align.Scale > 0 ? align.Scale : 1.0;
            var cos = align.Rotation.Cos;
            var sin = align.Rotation.Sin;
            var xCent = align.CentreOfRotation.X;
            var yCent = align.CentreOfRotation.Y;
            var dx = align.Shift.DX;
            var dy = align.Shift.DY;

            // image x = ax * X + bx * Y + cx (and likewise y), worked out once
            var inv = 1.0 / scale;
            var ax = cos * inv;
            var bx = sin * inv;
            var ay = -sin * inv;
            var by = cos * inv;
            var cx = xCent - dx - ((ax * xCent) + (bx * yCent));
            var cy = yCent - dy - ((ay * xCent) + (by * yCent));

            var xMax = width - 1;
            var yMax = height - 1;

            for (var j = 0; j < height; j++)
            {
                var sx = (bx * j) + cx;
                var sy = (by * j) + cy;
                var row = p + (j * width);

                for (var i = 0; i < width; i++, sx += ax, sy += ay)
                {
                    if (sx < 0 || sy < 0 || sx > xMax || sy > yMax)
                    {
                        continue;
                    }

                    var ix = (int)sx;
                    var iy = (int)sy;
                    var fx = (float)(sx - ix);
                    var fy = (float)(sy - iy);
                    var ix1 = ix < xMax ? ix + 1 : ix;
                    var iy1 = iy < yMax ? iy + 1 : iy;

                    var top = pArr + (iy * width);
                    var bottom = pArr + (iy1 * width);
                    var upper = top[ix] + (fx * (top[ix1] - top[ix]));
                    var lower = bottom[ix] + (fx * (bottom[ix1] - bottom[ix]));
                    var value = upper + (fy * (lower - upper));

                    var oldmean = row[i];
                    var delta = value - oldmean;

                    switch (pixelCombineType)
                    {
                        case PixelCombineType.SigmaClip:
                            if (delta > sigma)
                            {
                                delta = sigma;
                            }
                            break;

                        case PixelCombineType.SigmaThrow:
                            if (delta > sigma || delta < -sigma)
                            {
                                continue;
                            }
                            break;
                    }

                    row[i] = oldmean + (n * delta);
                }
            }
        }
    }
}
