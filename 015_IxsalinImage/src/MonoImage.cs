using System;
using System.IO;
using System.Globalization;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A mono (single channel) image.
    /// </summary>
    public class MonoImage : ImageBase, IMonoImage
    {
        private readonly IPixelList pixels;

        /// <summary>
        /// Creates a mono image on the given pixels, removing hot pixels from them (in place) first when a remover is given.
        /// </summary>
        /// <param name="details">The image details.</param>
        /// <param name="pixels">The pixels; kept by the image, not copied.</param>
        /// <param name="hotPixelRemover">The hot pixel remover, or null for none.</param>
        public MonoImage(IImageDetails details, IPixelList pixels, IHotPixelRemoverMono hotPixelRemover = null)
            : base(ImageType.Mono, details)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }

            this.pixels = pixels;

            if (hotPixelRemover != null && !(hotPixelRemover is HotPixelRemoverMonoNone))
            {
                hotPixelRemover.RemoveHotPixels(pixels);

                // the pixels changed under any stats already worked out
                var editor = pixels as IPixelListEditor;
                if (editor != null)
                {
                    editor.ClearStatsAndHistogram();
                }
            }
        }

        /// <summary>
        /// Creates a mono image on the given pixel array (of details.Width x details.Height pixels), removing hot pixels
        /// from it (in place) first when a remover is given.
        /// </summary>
        /// <param name="details">The image details.</param>
        /// <param name="pixels">The pixels; kept by the image, not copied.</param>
        /// <param name="hotPixelRemover">The hot pixel remover, or null for none.</param>
        public MonoImage(IImageDetails details, ushort[] pixels, IHotPixelRemoverMono hotPixelRemover = null)
            : this(details, new PixelList(pixels, details.Width, details.Height), hotPixelRemover)
        {
        }

        public string GetPixelDescription(int x, int y)
        {
            if (x < 0 || y < 0 || x >= pixels.Width || y >= pixels.Height)
            {
                return "0";
            }
            return pixels[x, y].ToString(CultureInfo.InvariantCulture);
        }

        public IMonoImage Clone()
        {
            var width = pixels.Width;
            var height = pixels.Height;
            return new MonoImage(new ImageDetails(details), new PixelList(pixels.ClonePixels(), width, height));
        }

        IImage IImage.Clone()
        {
            return Clone();
        }

        public IStats GetUniStats()
        {
            return pixels.Stats;
        }

        public void Save(string path, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
        {
            if (saveType == ImageSaveType.FIT)
            {
                var header = new FITSHeader(Details, false, is8Bit);
                FITSParser.SaveFitsFile(path, header, GetRawPixels(), pixels.NmrPixel, is8Bit);
            }
            else BitmapSaver.SaveMono(path, saveType, is8Bit, this, buffer);
        }

        public void Save(Stream outStream, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
        {
            if (saveType == ImageSaveType.FIT)
            {
                var header = new FITSHeader(Details, false, is8Bit);
                FITSParser.SaveFitsFile(outStream, header, GetRawPixels(), pixels.NmrPixel, is8Bit);
            }
            else BitmapSaver.SaveMono(outStream, saveType, is8Bit, this, buffer);
        }

        public void Save(string path, ImageSaveType saveType)
        {
            if (saveType == ImageSaveType.FIT)
            {
                Save(path, null, saveType, false);
                return;
            }
            BitmapSaver.SaveMono(path, saveType, this);
        }

        /// <summary>
        /// Creates a new image of the given region of this one (clipped to the image). A region given from its
        /// far corner (negative width or height) is turned round; an empty region gives this image back.
        /// </summary>
        /// <param name="x">The left of the region.</param>
        /// <param name="y">The top of the region.</param>
        /// <param name="width">The width of the region.</param>
        /// <param name="height">The height of the region.</param>
        /// <returns>The cropped image, with its own pixels.</returns>
        public IImage Crop(int x, int y, int width, int height)
        {
            ImageDetails croppedDetails;
            if (!ImageCropper.TryGetCrop(details, pixels, ref x, ref y, ref width, ref height, out croppedDetails))
            {
                return this;
            }

            var cropped = ImageCropper.CropPixels(pixels, x, y, width, height);
            return new MonoImage(croppedDetails, cropped);
        }

        public IPixelList Pixels
        {
            get { return pixels; }
        }

        public bool IsSaturated { get { return pixels.Stats.Mean > 50000; } }

        private ushort[] GetRawPixels()
        {
            // a memory mapped list has no array of its own
            return pixels is PixelList ? pixels.RawArray : pixels.ClonePixels();
        }
    }
}
