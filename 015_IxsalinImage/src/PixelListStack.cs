/*
 * Keeps the running stack for one image channel. A memory-mapped file holds one float accumulator
 * per pixel, and output holds its 16-bit copy. prevOutput holds output as it was before the latest
 * update, so one step can be undone. The first update after construction or Reset seeds the
 * accumulator and output from the frame. Later updates let the combiner merge the frame into the
 * accumulator and then convert the result back into output.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class PixelListStack
    {
        #region Data
        private IIxsalinMemoryMappedFile stack;
        private IPixelListEditor output;
        private IPixelListEditor prevOutput;
        /// <summary>
        /// True until the next Update seeds the stack; Reset sets it again.
        /// </summary>
        private Boolean isFirst;
        private IPixelListCombiner imageCombiner;
        #endregion

        #region Constructor

        public PixelListStack(IPixelListCombiner imageCombiner, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
        {
            this.imageCombiner = imageCombiner;
            this.stack = memoryMappedFileFactory.Create("PixelListStack-Stack");

            if (memoryMappedFileFactory == null)
            {
                this.output = new PixelList();
                this.prevOutput = new PixelList();
            }
            else
            {
                this.output = new MemoryMappedPixelList(memoryMappedFileFactory, "PixelListStack-Output");
                this.prevOutput = new MemoryMappedPixelList(memoryMappedFileFactory, "PixelListStack-PrevOutput");
            }
            this.isFirst = true;
        }
        #endregion

        #region Public

        /// <summary>
        /// The buffers are not cleared; the next Update overwrites them as a new seed.
        /// </summary>
        public void Reset()
        {
            this.isFirst = true;
        }


        /// <summary>
        /// Rebuilds the accumulator from the 16-bit prevOutput and copies prevOutput into output,
        /// so both go back one update. Afterwards the accumulator holds only the whole values taken
        /// from prevOutput.
        /// </summary>
        public unsafe void RemoveImage(int nPixel)
        {
            using (IFloatPointer stackFirst = stack.CreateFloatPointer())
            {
                using (IUShortPointer prev = prevOutput.CreatePixelPointer())
                {
                    Single* s = stackFirst.Pointer;
                    UInt16* p = prev.Pointer;

                    for (int iPixel = 0; iPixel < nPixel; iPixel++)
                    {
                        s[iPixel] = p[iPixel];
                    }
                }
            }
            this.output.CopyFrom(prevOutput);
        }

        /// <summary>
        /// Returns the same output object on every call, so lists returned earlier reflect later
        /// updates.
        /// </summary>
        public unsafe IPixelList Update(IPixelList pixels, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            int nPixel = pixels.NmrPixel;

            this.SetSize(pixels.Width, pixels.Height);
            sw.Restart();

            // Saved before this update changes output, for use by RemoveImage.
            this.prevOutput.CopyFrom(this.output);


            sw.Restart();

            using (IFloatPointer stackFirst = stack.CreateFloatPointer())
            {
                using (IUShortPointer output = this.output.CreatePixelPointer())
                {
                    sw.Restart();

                    Single* s = stackFirst.Pointer;
                    UInt16* o = output.Pointer;

                    sw.Restart();

                    if (this.isFirst)
                    {
                        using (IUShortPointer pixelsPointer = pixels.CreatePixelPointer())
                        {
                            sw.Restart();
                            UInt16* p = pixelsPointer.Pointer;
                            // Seeds the 16-bit output and the float accumulator with the frame
                            // itself; the alignment and combine parameters aren't used.
                            RenbeLorWrapper.IxsalinFastPixelCopy(p, o, nPixel);


                            sw.Restart();
                            RenbeLorWrapper.IxsalinFastPixelToFloat(p, s, nPixel);

                            this.isFirst = false;

                            sw.Restart();
                            return this.output;
                        }
                    }

                    using (IUShortPointer pixelsPointer = pixels.CreatePixelPointer())
                    {
                        sw.Restart();

                        // The combiner works on the float accumulator in place, and the result is
                        // then written back into the 16-bit output.
                        imageCombiner.Combine(stackFirst, pixelsPointer, this.output.Stats, alignParameters, combineParameters);
                        sw.Restart();

                        RenbeLorWrapper.IxsalinFastFloatToPixel(s, o, nPixel, true);

                        sw.Restart();

                        return this.output;
                    }
                }
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Sizes the accumulator at 4 bytes per pixel, one Single each. For example, a 1000 by 800
        /// channel has 800,000 pixels and needs 3,200,000 bytes.
        /// </summary>
        private void SetSize(Int32 width, Int32 height)
        {
            Int32 nPixel = width * height;
            this.stack.SetSize(nPixel * 4);
            this.output.SetPixels(width, height);
            this.prevOutput.SetPixels(width, height);
        }
        #endregion

        public IPixelList CreatePrev(int width, int height)
        {
            return this.output;
        }
    }
}
