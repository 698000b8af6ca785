/*
 * Turns mono or colour camera images into WPF BitmapSource objects and encodes them as JPEG, PNG
 * or uncompressed TIFF, either to a path or to a caller's stream. Each public Save method first
 * builds the bitmap, then picks the encoder from ImageSaveType, and returns false for any other
 * type. The overloads that take a memory-mapped buffer first convert the pixels into that buffer
 * as 8- or 16-bit data, and SetBytes interleaves the colour channels. The overloads without a
 * buffer read the image's main pixel list directly as 16-bit. A single shared instance is offered
 * through App.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Ixsalin.Core;
using Ixsalin.Image;
using System.Windows.Media;
using System.Windows;

namespace Ixsalin.WPF
{
    /// <summary>
    /// Use to save a preview as an image.
    /// </summary>
    public class BitmapSaverWPF : IBitmapSaverPerformer
    {
        /// <summary>
        /// Created once when the class is first used; App always returns this same instance.
        /// </summary>
        private static IBitmapSaverPerformer app = new BitmapSaverWPF();

        /// <summary>
        /// Gets the Performer instance.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public static IBitmapSaverPerformer App
        {
            get { return BitmapSaverWPF.app; }
        }

        #region " IBitmapSaverPerformer Members "
        /// <summary>
        /// Creates an image from a preview.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="type">  Type of image.</param> 
        /// <param name="monoImage">Preview.</param>
        public bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage monoImage, IIxsalinMemoryMappedFile buffer)
        {
            // The bitmap is built before the type is checked, so an unsupported type still goes
            // through the conversion before returning false.
            var bitmapsrc = CreateMonoBitmap(monoImage, buffer, is8Bit);

            switch (type)
            {
                case ImageSaveType.JPEG:
                    SaveAsJPEG(path, bitmapsrc);
                    break;
                case ImageSaveType.PNG:
                    SaveAsPNG(path, bitmapsrc);
                    break;
                case ImageSaveType.TIFF:
                    SaveAsTIFF(path, bitmapsrc);
                    break;
				// Covers any ImageSaveType value other than the three handled; nothing is written
				// in that case.
				default:
					//Unhandled image type
					return false;
            }
            return true;
        }

        /// <summary>
        /// Creates an image from a preview.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="type">  Type of image.</param> 
        /// <param name="preview">Preview.</param>
        public bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage colourImage, IIxsalinMemoryMappedFile buffer)
        {
            // Same flow as the mono overload, with the colour conversion producing a 24- or 48-bit
            // format.
            var bitmapsrc = CreateColourBitmap(colourImage, buffer, is8Bit);

            switch (type)
            {
                case ImageSaveType.JPEG:
                    SaveAsJPEG(path, bitmapsrc);
                    break;
                case ImageSaveType.PNG:
                    SaveAsPNG(path, bitmapsrc);
                    break;
                case ImageSaveType.TIFF:
                    SaveAsTIFF(path, bitmapsrc);
                    break;
				default:
					//Unhandled image type
					return false;
            }
            return true;
        }
		
        /// <summary>
        /// Creates an image from a preview.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="type">  Type of image.</param> 
        /// <param name="monoImage">Preview.</param>
        public bool SaveMono(Stream writer, ImageSaveType type, bool is8Bit, IMonoImage monoImage, IIxsalinMemoryMappedFile buffer)
        {
            // The stream overloads open no file; the encoded bytes go straight into writer.
            var bitmapsrc = CreateMonoBitmap(monoImage, buffer, is8Bit);

            switch (type)
            {
                case ImageSaveType.JPEG:
                    SaveAsJPEG(writer, bitmapsrc);
                    break;
                case ImageSaveType.PNG:
                    SaveAsPNG(writer, bitmapsrc);
                    break;
                case ImageSaveType.TIFF:
                    SaveAsTIFF(writer, bitmapsrc);
                    break;
				default:
					//Unhandled image type
					return false;
            }
            return true;
        }

        /// <summary>
        /// Creates an image from a preview.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="type">  Type of image.</param> 
        /// <param name="preview">Preview.</param>
        public bool SaveColour(Stream writer, ImageSaveType type, bool is8Bit, IColourImage colourImage, IIxsalinMemoryMappedFile buffer)
        {
            var bitmapsrc = CreateColourBitmap(colourImage, buffer, is8Bit);

            switch (type)
            {
                case ImageSaveType.JPEG:
                    SaveAsJPEG(writer, bitmapsrc);
                    break;
                case ImageSaveType.PNG:
                    SaveAsPNG(writer, bitmapsrc);
                    break;
                case ImageSaveType.TIFF:
                    SaveAsTIFF(writer, bitmapsrc);
                    break;
				default:
					//Unhandled image type
					return false;
            }
            return true;
        }
        #endregion

        #region IBitmapSaverPerformer Members

        /// <summary>
        /// Creates an image from a preview.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="type">  Type of image.</param> 
        /// <param name="monoImage">Preview.</param>
        public bool SaveMono(string path, ImageSaveType type, IMonoImage monoImage)
        {
            // Uses the buffer-less CreateMonoBitmap, which always builds Gray16 from the main
            // pixel list.
            var bitmapSource = CreateMonoBitmap(monoImage);

            switch (type)
            {
                case ImageSaveType.JPEG:
                    this.SaveAsJPEG(path, bitmapSource);
                    break;
                case ImageSaveType.PNG:
                    this.SaveAsPNG(path, bitmapSource);
                    break;
                case ImageSaveType.TIFF:
                    this.SaveAsTIFF(path, bitmapSource);
                    break;
                default:
					//Unhandled image type
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Creates an image from a preview.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="type">  Type of image.</param> 
        /// <param name="preview">Preview.</param>
        public bool SaveColour(string path, ImageSaveType type, IColourImage colourImage)
        {
            var bitmapSource = CreateColourBitmap(colourImage);

            switch (type)
            {
                case ImageSaveType.JPEG:
                    this.SaveAsJPEG(path, bitmapSource);
                    break;
                case ImageSaveType.PNG:
                    this.SaveAsPNG(path, bitmapSource);
                    break;
                case ImageSaveType.TIFF:
                    this.SaveAsTIFF(path, bitmapSource);
                    break;
                default:
					//Unhandled image type
                    return false;
            }
            return true;
        }

        #endregion

        #region " Helpers "
        /// <summary>
        /// Creates a bitmap from the preview.
        /// </summary>
        /// <param name="monoImage">Preview.</param>
        /// <returns>Bitmap containing data.</returns>
        /// <remarks>This method is the one that is easiest to understand.</remarks>
        private unsafe BitmapSource CreateMonoBitmap(IMonoImage monoImage, IIxsalinMemoryMappedFile buffer, bool is8Bit)
        {
            // Gray8 uses 1 byte per pixel and Gray16 uses 2.
            PixelFormat pf = is8Bit ? PixelFormats.Gray8 : PixelFormats.Gray16;

            // Bytes per row rounded up to whole bytes: width 100 gives 100 for Gray8 and (100 * 16
            // + 7) / 8 = 200 for Gray16.
            int stride = (monoImage.Width() * pf.BitsPerPixel + 7) / 8;

            // use the main buffer to copy.
            monoImage.Pixels.SetBytes(buffer, is8Bit);
            // BitmapSource.Create is called inside the using block, so it reads the buffer while
            // the pointer is still held.
            using (IBytePointer pin = buffer.CreateBytePointer())
            {
                // buffer.Size is passed as the byte count, so the buffer filled by SetBytes must
                // be at least stride times height long.
                return BitmapSource.Create(monoImage.Width(), monoImage.Height(), 96, 96, pf, null, (IntPtr)pin.Pointer, buffer.Size, stride);
            }
        }

        /// <summary>
        /// Creates a bitmap from the preview.
        /// </summary>
        /// <param name="monoImage">Preview.</param>
        /// <returns>Bitmap containing data.</returns>
        /// <remarks>This method is the one that is easiest to understand.</remarks>
        private unsafe BitmapSource CreateMonoBitmap(IMonoImage monoImage)
        {
            PixelFormat pf = PixelFormats.Gray16;

            int stride = (monoImage.Width() * pf.BitsPerPixel + 7) / 8;

            using (IBytePointer pin = monoImage.GetMainPixelList().CreateBytesPointer())
            {
                // NmrPixel() * 2 is the byte count of 16-bit pixels: 100 by 100 gives 20000 bytes,
                // equal to a stride of 200 times 100 rows.
                return BitmapSource.Create(monoImage.Width(), monoImage.Height(), 96, 96, pf, null, (IntPtr)pin.Pointer, monoImage.NmrPixel() * 2, stride);
            }
        }

        /// <summary>
        /// Creates a bitmap from the preview.
        /// </summary>
        /// <param name="monoImage">Preview.</param>
        /// <param name="buffer">Buffer.</param>
        /// <returns>Bitmap containing data.</returns>
        /// <remarks>This method is the one that is easiest to understand.</remarks>
        private unsafe BitmapSource CreateColourBitmap(IColourImage colourImage, IIxsalinMemoryMappedFile buffer, bool is8Bit)
        {
            // Bgr24 is 3 bytes per pixel in blue, green, red order and Rgb48 is 6 bytes in red,
            // green, blue order; SetBytes writes the matching layout.
            PixelFormat pf = is8Bit ? PixelFormats.Bgr24 : PixelFormats.Rgb48;

            // Width 100 gives a stride of 300 bytes for Bgr24 and 600 for Rgb48.
            int stride = (colourImage.Width() * pf.BitsPerPixel + 7) / 8;

            // use the main buffer to copy.
            this.SetBytes(colourImage, buffer, is8Bit);
            using (IBytePointer pin = buffer.CreateBytePointer())
            {
                return BitmapSource.Create(colourImage.Width(), colourImage.Height(), 96, 96, pf, null, (IntPtr)pin.Pointer, buffer.Size, stride);
            }
        }

        /// <summary>
        /// Creates a colour bitmap.
        /// </summary>
        /// <param name="colourImage">Colour preview.</param>
        /// <returns>Bitmap containing data.</returns>
        private unsafe BitmapSource CreateColourBitmap(IColourImage colourImage)
        {
            // Always Rgb48, with the red, green and blue planes interleaved here without going
            // through SetBytes.
            PixelFormat pf = PixelFormats.Rgb48;

            int stride = (colourImage.Width() * pf.BitsPerPixel + 7) / 8;

            ushort[] red = colourImage.RedPixels.ClonePixels(), green = colourImage.GreenPixels.ClonePixels(), blue = colourImage.BluePixels.ClonePixels();
            var rgb = new ushort[3 * colourImage.NmrPixel()];
            for (int i = 0; i < colourImage.NmrPixel(); i++)
            {
                rgb[3 * i] = red[i];
                rgb[3 * i + 1] = green[i];
                rgb[3 * i + 2] = blue[i];
            }
            return BitmapSource.Create(colourImage.Width(), colourImage.Height(), 96, 96, pf, null, rgb, stride);
        }

        /// <summary>
        /// Sets the bytes.
        /// </summary>
        /// <param name="colourImage">The image view containing a raw image.</param>
        /// <param name="buffer">Buffer that will copy to.</param>
        /// <param name="is8Bit">Is the image 8 bit.</param>
        private unsafe void SetBytes(IColourImage colourImage, IIxsalinMemoryMappedFile buffer, bool is8Bit)
        {
            // we only really need to worry about raw pixels.
            var nPixel = colourImage.Details.NmrPixel();
            // Separate planes, one per channel, each holding 2 bytes per pixel, as the 4-byte step
            // for every two pixels below shows.
            var redList = colourImage.RedPixels;
            var greenList = colourImage.GreenPixels;
            var blueList = colourImage.BluePixels;

			// The whole copy runs as the action passed to Performance.App.TimeAction under the
			// SetPixels section.
			Performance.App.TimeAction(IxsalinImagePerformanceSections.SetPixels, () =>
			{
				var bytesPerPixel = is8Bit ? 3 : 6;
				// Sized to the output: 100 by 100 pixels gives 10000 * 3 = 30000 bytes at 8 bits
				// or 60000 at 16 bits.
				buffer.SetSize(bytesPerPixel * nPixel);
				// All four pointers are held at once because each loop step reads the three planes
				// and writes the buffer together.
				using (var redPointer = redList.CreateBytesPointer())
				{
					using (var greenPointer = greenList.CreateBytesPointer())
					{
						using (var bluePointer = blueList.CreateBytesPointer())
						{
							using (var outPointer = buffer.CreateBytePointer())
							{
								// rawOut walks the buffer while rawRed, rawGreen and rawBlue walk
								// their planes; all of them advance together at the end of each
								// step.
								byte* rawOut = outPointer.Pointer;
								byte* rawRed = redPointer.Pointer;
								byte* rawBlue = bluePointer.Pointer;
								byte* rawGreen = greenPointer.Pointer;
								// Each step handles two pixels, so n is half the pixel count.
								var n = nPixel / 2;

								if (is8Bit)
								{
									// Takes the second byte of each 2-byte sample, which is bytes
									// 1 and 3 of every 4-byte step. It writes them in blue, green,
									// red order to fit Bgr24, so two pixels fill 6 output bytes.
									for (var i = 0; i < n; i++)
									{
										*rawOut = rawBlue[1];
										rawOut[1] = rawGreen[1];
										rawOut[2] = rawRed[1];
										rawOut[3] = rawBlue[3];
										rawOut[4] = rawGreen[3];
										rawOut[5] = rawRed[3];
										rawOut += 6;
										rawRed += 4;
										rawGreen += 4;
										rawBlue += 4;
									}
								}
								else
								{
									// Copies both bytes of each sample unchanged in red, green,
									// blue order for Rgb48. Bytes 0 and 1 of each plane form the
									// first pixel and bytes 2 and 3 the second, giving 12 output
									// bytes per step.
									for (var i = 0; i < n; i++)
									{
										*rawOut = *rawRed;
										rawOut[1] = rawRed[1];
										rawOut[2] = *rawGreen;
										rawOut[3] = rawGreen[1];
										rawOut[4] = *rawBlue;
										rawOut[5] = rawBlue[1];
										rawOut[6] = rawRed[2];
										rawOut[7] = rawRed[3];
										rawOut[8] = rawGreen[2];
										rawOut[9] = rawGreen[3];
										rawOut[10] = rawBlue[2];
										rawOut[11] = rawBlue[3];
										rawOut += 12;
										rawRed += 4;
										rawGreen += 4;
										rawBlue += 4;
									}
								}
								// An odd pixel count leaves the last pixel for here.
								if ((nPixel & 1) != 0)
								{
									if (is8Bit)
									{
										*rawOut = rawBlue[1];
										rawOut[1] = rawGreen[1];
										rawOut[2] = rawRed[1];
									}
									else
									{
										*rawOut = *rawRed;
										rawOut[1] = rawRed[1];
										rawOut[2] = *rawGreen;
										rawOut[3] = rawGreen[1];
										rawOut[4] = *rawBlue;
										rawOut[5] = rawBlue[1];
									}
								}
							}
						}
					}
				}
			});
        }

        /// <summary>
        /// Save bitmap as a PNG image.
        /// </summary>
        /// <param name="filename">Filename of the image.</param>
        /// <param name="bitmap">Bitmap containing data.</param>
        private void SaveAsPNG(string fileName, BitmapSource bitmap)
        {
            // Tools.CreateFile supplies the stream that the stream overload encodes into.
            Tools.CreateFile(fileName, true, writer =>
            {
                 SaveAsPNG(writer, bitmap);
            });
        }

        /// <summary>
        /// Save bitmap as a JPEG image.
        /// </summary>
        /// <param name="filename">Filename of the image.</param>
        /// <param name="bitmap">Bitmap containing data.</param>
        private void SaveAsJPEG(string fileName, BitmapSource bitmap)
        {
            Tools.CreateFile(fileName, true, writer =>
            {
                 SaveAsJPEG(writer, bitmap);
            });
        }

        /// <summary>
        /// Save bitmap as a TIFF image.
        /// </summary>
        /// <param name="filename">Filename of the image.</param>
        /// <param name="bitmap">Bitmap containing data.</param>
        private void SaveAsTIFF(string fileName, BitmapSource bitmap)
        {
            Tools.CreateFile(fileName, true, writer =>
            {
                 SaveAsTIFF(writer, bitmap);
            });
        }

        /// <summary>
        /// Save bitmap as a PNG image.
        /// </summary>
        /// <param name="filename">Filename of the image.</param>
        /// <param name="bitmap">Bitmap containing data.</param>
        private void SaveAsPNG(Stream writer, BitmapSource bitmap)
        {
            // Each encoder gets exactly one frame, so every saved file holds a single image.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            var frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);

            // encoder.Save writes the whole PNG into writer in one call.
            encoder.Save(writer);
        }

        /// <summary>
        /// Save bitmap as a JPEG image.
        /// </summary>
        /// <param name="filename">Filename of the image.</param>
        /// <param name="bitmap">Bitmap containing data.</param>
        private void SaveAsJPEG(Stream writer, BitmapSource bitmap)
        {
            // The JPEG encoder runs with its default settings, so the output is lossy.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            var frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);
            encoder.Save(writer);
        }

        /// <summary>
        /// Save bitmap as a TIFF image.
        /// </summary>
        /// <param name="filename">Filename of the image.</param>
        /// <param name="bitmap">Bitmap containing data.</param>
        private void SaveAsTIFF(Stream writer, BitmapSource bitmap)
        {
            TiffBitmapEncoder encoder = new TiffBitmapEncoder();
            // Compression is turned off, so the file stores the pixel values uncompressed.
            encoder.Compression = TiffCompressOption.None;
            var frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);
            encoder.Save(writer);
        }

        #endregion
    }
}
