/*
 * Holds a colour image as three separate red, green and blue pixel lists, built either by
 * debayering one raw mosaic or from ready-made channels. Cloning, cropping and saving all work
 * channel by channel and then rebuild a ColourImage around the results. FIT saves merge the three
 * channels into one array through PixelListHelper.CreateMono and cache it in rawPixels; other
 * formats go to BitmapSaver. The green channel stands in for the whole image wherever a single set
 * of statistics is needed.
 */
using System;
using System.IO;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public class ColourImage : ImageBase, IColourImage
    {
        /// <summary>
        /// Filled lazily by the first FIT save and reused by every later FIT save of this instance.
        /// </summary>
        private ushort[] rawPixels;
        
        private readonly IPixelList red, green, blue;

        public ColourImage(IImageDetails details, IPixelList pixels, IDebayer debayer) : base(ImageType.Colour, details)
        {
            var raw = pixels.RawArray;
            var width = details.Width;
            var height = details.Height;

            // A null debayer falls back to Debayer.Standard, so callers may pass null.
            if(debayer == null)
            {
                debayer = Debayer.Standard;
            }

            ushort[] rPix, gPix, bPix;
            // Splits the single raw mosaic into three full-size planes; the Bayer offsets tell the
            // debayer where the colour pattern starts in the raw array.
            debayer.Perform(raw, width, height, details.XBayerOffset, details.YBayerOffset, out rPix, out gPix, out bPix);

            red = new PixelList(rPix, width, height);
            green = new PixelList(gPix, width, height);
            blue = new PixelList(bPix, width, height);
        }

        public ColourImage(IImageDetails details, IPixelList red, IPixelList green, IPixelList blue) : base(ImageType.Colour, details)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        /// <summary>
        /// All three arrays are wrapped with the same width and height from details, so each is
        /// expected to hold width*height samples.
        /// </summary>
        public static IColourImage Create(IImageDetails details, ushort[] red, ushort[] green, ushort[] blue)
        {
            var width = details.Width;
            var height = details.Height;
            return new ColourImage(details, new PixelList(red, width, height), new PixelList(green, width, height), new PixelList(blue, width, height));
        }

        /// <summary>
        /// Packs the three channels into one interleaved buffer: 3 bytes per pixel in 8-bit mode, 6
        /// in 16-bit mode, and the buffer is resized to fit before writing.
        /// </summary>
        private unsafe void SetBytes(IIxsalinMemoryMappedFile buffer, bool is8Bit)
        {
            var nRawPixel = IImageExtender.NmrPixel(this);

            App.TimeAction(IxsalinImagePerformanceSections.SetBytesColour, () =>
            {
                var bytesPerPixel = is8Bit ? 3 : 6;

                buffer.SetSize(bytesPerPixel*nRawPixel);

                using (var rBytes = red.CreateBytesPointer())
                using (var gBytes = green.CreateBytesPointer())
                using (var bBytes = blue.CreateBytesPointer())
                using (var ptr = buffer.CreateBytePointer())
                {
                    var pPtr = ptr.Pointer;

                    var rPtr = rBytes.Pointer;
                    var bPtr = bBytes.Pointer;
                    var gPtr = gBytes.Pointer;
                    // Each loop pass writes two pixels, so the pass count is half the pixel count.
                    var len = nRawPixel / 2;

                    // The 8-bit path writes blue, green, red and keeps only bytes 1 and 3 of each
                    // 4-byte step, the high bytes of two 16-bit samples on a little-endian layout;
                    // a sample of 51200 (200*256) becomes 200.
                    if (is8Bit)
                    {
                        for (var i = 0; i < len; i++)
                        {
                            *pPtr = bPtr[1];
                            pPtr[1] = gPtr[1];
                            pPtr[2] = rPtr[1];
                            pPtr[3] = bPtr[3];
                            pPtr[4] = gPtr[3];
                            pPtr[5] = rPtr[3];

                            // Output moves 6 bytes (two 3-byte pixels) while each channel moves 4
                            // bytes (two 16-bit samples).
                            pPtr += bytesPerPixel*2;
                            rPtr += 4;
                            gPtr += 4;
                            bPtr += 4;
                        }
                        return;
                    }

                    // The 16-bit path keeps both bytes of every sample and writes red, green, blue
                    // in that order, the reverse of the 8-bit path.
                    for (var i = 0; i < len; i++)
                    {
                        *pPtr = *rPtr;
                        pPtr[1] = rPtr[1];
                        pPtr[2] = *gPtr;
                        pPtr[3] = gPtr[1];
                        pPtr[4] = *bPtr;
                        pPtr[5] = bPtr[1];

                        pPtr[6] = rPtr[2];
                        pPtr[7] = rPtr[3];
                        pPtr[8] = gPtr[2];
                        pPtr[9] = gPtr[3];
                        pPtr[10] = bPtr[2];
                        pPtr[11] = bPtr[3];

                        pPtr += bytesPerPixel*2;
                        rPtr += 4;
                        gPtr += 4;
                        bPtr += 4;
                    }
                }
            });
        }

        public string GetPixelDescription(int x, int y)
        {
            return string.Format("R:{0:f2} G: {1:f2} B:{2:f2}", red[x, y], green[x, y], blue[x, y]);
        }

        public IImage Clone()
        {
            // The three channel copies are queued as separate calculations so they can run in
            // parallel; their Result values are read only after Run.
            var pool = new ThreadPoolHelper();
            var redClone = pool.AddCalculation(new BasicCalculation<ushort[]>(red.ClonePixels));
            var greenClone = pool.AddCalculation(new BasicCalculation<ushort[]>(green.ClonePixels));
            var blueClone = pool.AddCalculation(new BasicCalculation<ushort[]>(blue.ClonePixels));

            pool.Run();

            var width = details.Width;
            var height = details.Height;

            // The details are copied too, so the clone shares no state with this image.
            return new ColourImage(new ImageDetails(details), new PixelList(redClone.Result, width, height),
                                   new PixelList(greenClone.Result, width, height),
                                   new PixelList(blueClone.Result, width, height));
        }

        public IStats GetUniStats()
        {
            // Green alone supplies the image's single set of statistics.
            return green.Stats;
        }

        public void Save(string path, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
        {
            if (saveType == ImageSaveType.FIT)
            {
                var header = new FITSHeader(Details, true);

                // The merged array is built once; later FIT saves reuse it rather than rebuilding
                // it from the channels.
                if (rawPixels == null)
                {
                    rawPixels = PixelListHelper.CreateMono(red, green, blue);
                }

                // The pixel count comes from the red channel, with all channels assumed to be the
                // same size.
                FITSParser.SaveFitsFile(path, header, rawPixels, red.NmrPixel);
            }
            else BitmapSaver.SaveColour(path, saveType, is8Bit, this, buffer);
        }

        public void Save(Stream outStream, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
        {
            if (saveType == ImageSaveType.FIT)
            {
                var header = new FITSHeader(Details, true);

                if (rawPixels == null)
                {
                    rawPixels = PixelListHelper.CreateMono(red, green, blue);
                }

                FITSParser.SaveFitsFile(outStream, header, rawPixels, red.NmrPixel);
            }
            else BitmapSaver.SaveColour(outStream, saveType, is8Bit, this, buffer);
        }

        public void Save(string path, ImageSaveType saveType)
        {
            BitmapSaver.SaveColour(path, saveType, this);
        }

        /// <summary>
        /// Creates a new image of the given region of this one (clipped to the image); an empty region gives this image back.
        /// </summary>
        public IImage Crop(int x, int y, int width, int height)
        {
            ImageDetails croppedDetails;
            // TryGetCrop may adjust x, y, width and height through ref before they are used for
            // cutting each channel; the green channel is passed in for that check.
            if (!ImageCropper.TryGetCrop(details, green, ref x, ref y, ref width, ref height, out croppedDetails))
            {
                // When no crop is possible the same instance is returned, not a copy.
                return this;
            }

            return new ColourImage(croppedDetails,
                                   ImageCropper.CropPixels(red, x, y, width, height),
                                   ImageCropper.CropPixels(green, x, y, width, height),
                                   ImageCropper.CropPixels(blue, x, y, width, height));
        }

        public IPixelList RedPixels
        {
            get { return red; }
        }

        public IPixelList GreenPixels
        {
            get { return green; }
        }

        public IPixelList BluePixels
        {
            get { return blue; }
        }

        /// <summary>
        /// Saturation is judged on the green channel's mean alone: a mean of 50001 counts as
        /// saturated, 50000 does not.
        /// </summary>
        public bool IsSaturated { get { return green.Stats.Mean > 50000; } }
    }
}
