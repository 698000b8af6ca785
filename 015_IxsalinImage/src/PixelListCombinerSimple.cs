/*
 * Folds an image into a stack as a running mean, pixel by pixel at the same position; the
 * alignment parameters are not applied. Each stack value moves toward the new pixel by their
 * difference divided by ImageNumber. With SigmaClip, that difference is first clamped to plus or
 * minus the stats SD, truncated to an integer. Example: mean 100, pixel 130, ImageNumber 3, SD
 * 12.7. Unclipped, the mean becomes 110; clipped, the difference 30 becomes 12 and the mean 104.
 */
using System.Diagnostics;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PixelListCombinerSimple : IPixelListCombiner
    {
        static IPixelListCombiner standard = new PixelListCombinerSimple();
        static public IPixelListCombiner Standard
        {
            get { return standard; }
        }

        public unsafe void Combine(
            IFloatPointer stack,
            IUShortPointer toAdd,
            IStats stats,
            IImageAlignParameters alignParameters,
            IImageCombinerParameters combineParameters)
        {
            var sw = Stopwatch.StartNew();

            //get some dets
            var p = stack.Pointer;
            var width = combineParameters.Width;
            var height = combineParameters.Height;

            var t = sw.ElapsedMilliseconds;
            sw.Restart();

            var offSetStack = p;
            var imageNumber = combineParameters.ImageNumber;
            var pixelCombineType = combineParameters.PixelCombineType;
            // The cast truncates toward zero, so an SD under 1 makes sigma 0, and SigmaClip then
            // holds every pixel at its old mean.
            var sigma = (int)(1.0 * stats.SD);

            //Calculate clipped mean and update points
            var x = 0.0;
            var y = 0.0;
            var tempX = x;
            var tempY = y;
            var n = 1f / imageNumber;

            var pArr = toAdd.PointerAt(0);
            var index = 0;
            t = sw.ElapsedMilliseconds;
            sw.Restart();

            for (var j = 0; j < height; j++)
            {
                tempX = x;
                for (var i = 0; i < width; i++)
                {
                    // tempX and tempY start at 0 and step by 1 per column and per row, so ix and
                    // iy equal i and j, the bounds test always holds, and indexAlt equals index.
                    var ix = (int)tempX;
                    var iy = (int)tempY;

                    if (0 <= ix && ix < width && 0 <= iy && iy < height)
                    {
                        var indexAlt = iy * width + ix;
                        var oldmean = p[indexAlt];
                        var delta = (float)(*pArr - oldmean);

                        // Combine types other than SigmaClip use the full difference.
                        if (delta > sigma && pixelCombineType == PixelCombineType.SigmaClip)
                        {
                            delta = sigma;
                        }
                        else if (delta < -sigma && pixelCombineType == PixelCombineType.SigmaClip)
                        {
                            delta = -sigma;
                        }

                        var newmean = oldmean + n * delta;
                        offSetStack[indexAlt] = newmean;
                    }

                    // toAdd is read strictly in order, one value per stack pixel, so it must hold
                    // width × height values laid out row by row.
                    pArr++;
                    index++;

                    tempX = tempX + 1.0;
                }
                tempY = tempY + 1.0;

            }
            t = sw.ElapsedMilliseconds;
        }
    }
}
