/*
 * Stacks an image channel by channel, with one PixelListStack per colour and only the first used
 * for mono frames. Each update records the previous frame's details next to the current ones.
 * RemoveImage uses them to know how many pixels to roll back, and CreatePrev uses them for the
 * size of the previous image. Reset restarts the three stacks but keeps the recorded details.
 */
using System.Diagnostics;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImagePixelListStack
    {
        #region Data

        private PixelListStack stack1;
        private PixelListStack stack2;
        private PixelListStack stack3;
        private IImageDetails currentDetails;
        private IImageDetails prevDetails;
        private bool isColour;

        #endregion

        #region Constructor

        public ImagePixelListStack(IPixelListCombiner combiner, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
        {
            this.stack1 = new PixelListStack(combiner, memoryMappedFileFactory);
            this.stack2 = new PixelListStack(combiner, memoryMappedFileFactory);
            this.stack3 = new PixelListStack(combiner, memoryMappedFileFactory);
            this.currentDetails = null;
            this.prevDetails = null;
        }
        #endregion

        #region Public

        public void Reset()
        {
            this.stack1.Reset();
            this.stack2.Reset();
            this.stack3.Reset();
        }

        /// <summary>
        /// There is nothing to roll back until a second update has recorded previous details. The
        /// pixel count comes from the previous frame, and green and blue are rolled back only when
        /// the last update was colour.
        /// </summary>
        public void RemoveImage()
        {
            if (prevDetails == null)
            {
                return;
            }
            int nPixel = prevDetails.NmrPixel();
            stack1.RemoveImage(nPixel);
            if (!isColour)
            {
                return;
            }
            stack2.RemoveImage(nPixel);
            stack3.RemoveImage(nPixel);
        }

        public IMonoImage UpdateMono(IMonoImage image, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
        {
            // Details shift before the stack is updated, so prevDetails describes the frame before
            // this one.
            this.prevDetails = currentDetails;
            this.currentDetails = image.Details;
            this.isColour = false;

            IPixelList pixels = stack1.Update(image.Pixels, alignParameters, combineParameters);
            // No hot-pixel remover is passed for the stacked result.
            return new MonoImage(image.Details, pixels, null);
        }


        /// <summary>
        /// Returns null until there has been a previous update.
        /// </summary>
        public IMonoImage CreatePrevMono()
        {
            if (prevDetails == null)
            {
                return null;
            }

            IPixelList prevPixels = stack1.CreatePrev(this.prevDetails.Width, this.prevDetails.Height);
            return new MonoImage(prevDetails, prevPixels, null);
        }

        /// <summary>
        /// Red, green and blue go to stack1, stack2 and stack3 with the same alignment and combine
        /// parameters, so the channels stay registered to each other.
        /// </summary>
        public IColourImage UpdateColour(IColourImage image, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
        {
            var sw = Stopwatch.StartNew();
            this.prevDetails = currentDetails;
            this.currentDetails = image.Details;
            this.isColour = true;

            sw.Restart();
            IPixelList red = this.stack1.Update(image.RedPixels, alignParameters, combineParameters);
            sw.Restart();
            IPixelList green = this.stack2.Update(image.GreenPixels, alignParameters, combineParameters);
            sw.Restart();
            IPixelList blue = this.stack3.Update(image.BluePixels, alignParameters, combineParameters);
            sw.Restart();

            return new ColourImage(image.Details, red, green, blue);
        }

        public IColourImage CreatePrevColour()
        {
            if (prevDetails == null)
            {
                return null;
            }
            IPixelList red = this.stack1.CreatePrev(this.prevDetails.Width, this.prevDetails.Height);
            IPixelList green = this.stack2.CreatePrev(this.prevDetails.Width, this.prevDetails.Height);
            IPixelList blue = this.stack3.CreatePrev(this.prevDetails.Width, this.prevDetails.Height);
            return new ColourImage(prevDetails, red, green, blue);
        }
        #endregion
    }
}
