/*
 * Feeds each raw frame through permanent hot pixel removal, the auto saver and an
 * AstroImageStacker2, and exposes the stacker and its stacked image. Update ignores null frames.
 * Otherwise the order is: remove hot pixels, save the frame's pixels, add the frame to the stack,
 * then save the details.
 */
namespace Ixsalin.Image
{
    using System;

    using Ixsalin.Core;

    public class RawImageStacker : BaseListener, IRawImageStacker
    {
        #region Private Fields

        private AstroImageStacker2 imageStacker;

        private IAutoSaver autoSaver;

        #endregion

        public RawImageStacker(ITimingHelper timingHelper, IAutoSaver autoSaver, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
        {
            this.autoSaver = autoSaver;
            this.imageStacker = this.AddChild(new AstroImageStacker2(timingHelper, memoryMappedFileFactory));
        }

        public void Update(IRawImage rawImage)
        {
            if (rawImage == null)
            {
                return;
            }

            // Runs first so that the saved frame and the stack both receive the cleaned pixels.
            RemovePermanentHotPixels(rawImage);

            this.autoSaver.SaveImage(rawImage.Details, rawImage.Pixels, rawImage.Type == ImageType.Colour);
            this.imageStacker.Update(rawImage);
            this.autoSaver.SaveDetails();
        }

        private static void RemovePermanentHotPixels(IRawImage rawImage)
        {
            if (rawImage == null)
            {
                return;
            }

            // Hot pixels are removed only from unbinned frames; an X or Y bin above one skips
            // removal.
            if (rawImage.Details.XBin > 1 || rawImage.Details.YBin > 1)
            {
                return;
            }

            PermanentHotPixelRemover.App.RemoveHotPixels(rawImage, rawImage.HotPixels.Pixels);
        }

        public IAstroImageStacker ImageStacker
        {
            get { return this.imageStacker; }
        }

        public ISmartHandler<IImage> StackedImage
        {
            get { return this.imageStacker.StackedImage; }
        }
    }
}
