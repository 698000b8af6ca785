using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    /// <summary>
    /// An implementation of <code>IIxsalinBitmap</code> and <code>IIxsalinBitmapEditor</code>
    /// which uses a <c>WriteableBitmap</c> underneath.
    /// </summary>
    public class IxsalinBitmapWritableBitmap : IxsalinBitmapBase, IIxsalinBitmapEditor
    {
        /// <summary>
        /// Zero size means the first Update always builds a bitmap, since no image matches both
        /// zeros and the MONO type together.
        /// </summary>
        private int width = 0;
        private int height = 0;
        private ImageType type = ImageType.Mono;
        private WriteableBitmap bitmap = null;

        /// <summary>
        /// Grows only, never shrinks, so a smaller frame reuses the larger array left from an
        /// earlier one.
        /// </summary>
        private byte[] bytes = new byte[0];
        private IIxsalinMemoryMappedFile memoryMappedFile = null;

        public IxsalinBitmapWritableBitmap(IIxsalinMemoryMappedFileFactory mmfFactory) : base(BitmapType.WritableBitmap) {
            // The mapped file is created once here and resized per frame in the SetMono and
            // SetColour methods that copy from a pixel list.
            memoryMappedFile = mmfFactory.Create("IxsalinBitmapWritableBitmap");
        }

        /// <see cref="IIxsalinBitmapEditor.Update(IImage)"/>
        public void Update(IImage image) {
            // A null image leaves the current bitmap untouched.
            if(null == image) { return; };
            var is8Bit = true;
            // Must run before the copy, since Write sizes its rectangle and stride from the bitmap
            // built here.
            AssertWritableBitmap(image.Details, image.Type, is8Bit);

            IPixelList pixels = image.GetMainPixelList();

            switch (image.Type) {
                case ImageType.Mono:
                    // mono
                    SetMono(pixels, is8Bit);
                    break;
                case ImageType.Colour:
                    // colour
                    SetColour(image as IColourImage, is8Bit);
                    break;
            }
        }

        /// <see cref="IIxsalinBitmapEditor.Update(IIxsalinMemoryMappedFile, ImageType, IImageDetails)"/>
        public void Update(IIxsalinMemoryMappedFile bytesFile, ImageType type, IImageDetails imageDetails) {
            if (null == bytesFile) { return; };
            var is8Bit = true;
            AssertWritableBitmap(imageDetails, type, is8Bit);

            switch (type) {
                case ImageType.Mono:
                    // mono
                    SetMono(bytesFile, imageDetails);
                    break;
                case ImageType.Colour:
                    // colour
                    SetColour(bytesFile, imageDetails);
                    break;
            }
        }

        /// <summary>
        /// This method will construct a <c>WritableBitmap</c> instance and assign it to the
        /// private member variable <code>bitmap</code>, if needed that is. If the currently
        /// used bitmap is still a match then it is not recreated.
        /// </summary>
        private void AssertWritableBitmap(IImageDetails imageDetails, ImageType type, bool is8Bit) {
            // Only width, height and type are compared, so a change of bit depth alone would keep
            // the old pixel format.
            if (width == imageDetails.Width && height == imageDetails.Height && this.type == type) {
                return;
            }

            width = imageDetails.Width;
            height = imageDetails.Height;
            this.type = type;

            switch(type) {
                case ImageType.Mono:
                    // mono
                    bitmap = new WriteableBitmap(width, height, 96, 96, is8Bit ? PixelFormats.Gray8 : PixelFormats.Gray16, null);
                    break;
                case ImageType.Colour:
                    // colour
                    bitmap = new WriteableBitmap(width, height, 96, 96, is8Bit ? PixelFormats.Bgr24 : PixelFormats.Rgb48, null);
                    break;
            }
        }

        /// <summary>
        /// Pin the <code>bytesFile</code> and have its values directly copied into
        /// the <c>WritableBitmap</c>. 
        /// </summary>
        private unsafe void SetMono(IIxsalinMemoryMappedFile bytesFile, IImageDetails imageDetails) {
            int width = imageDetails.Width;
            int height = imageDetails.Height;
            int nPixel = imageDetails.NmrPixel();

            using(IBytePointer bytePointer = bytesFile.CreateBytePointer()) {
                // The mapped file must already hold nPixel bytes in Gray8 layout; no conversion
                // happens on this path.
                Write(new IntPtr(bytePointer.Pointer), nPixel, ImageType.Mono);
            }
        }

        /// <summary>
        /// This is a slow method which copies the values out of a <code>IPixelList</code>
        /// into an array which is then passed into <c>WritableBitmap</c>.
        /// </summary>
        private unsafe void SetMono(IPixelList pixels, bool is8Bit) {
            int width = pixels.Width;
            int height = pixels.Height;
            int nPixel = pixels.NmrPixel;
            // Two bytes per pixel in 16 bit, so 1000 pixels take 2000 bytes.
            int nByte = is8Bit ? nPixel : 2 * nPixel;

            if (this.UseMemoryMappedFile.Value) {
                memoryMappedFile.SetSize(nByte);
                using(IBytePointer bytePointer = memoryMappedFile.CreateBytePointer()) {
                    SetMono(pixels, is8Bit, bytePointer.Pointer, nByte);
                }
            }
            else {
                // since its not important to take the copy using pinned memory, just use
                // the normal bytes array for simplicity.
                // check the cached array is big enough.
                if (bytes.Length < nByte) {
                    bytes = new byte[nByte];
                }

                fixed (byte* bytePtr = bytes) {
                    SetMono(pixels, is8Bit, bytePtr, nByte);
                }
            }
        }

        /// <summary>
        /// This is a slow method which copies the values out of a <code>IPixelList</code>
        /// into an array which is then passed into <c>WritableBitmap</c>.
        /// </summary>
        private unsafe void SetMono(IPixelList pixels, bool is8Bit, byte* bytes, int nByte) {
            int width = pixels.Width;
            int height = pixels.Height;
            int nPixel = pixels.NmrPixel;

            using (IUShortPointer pixelPtr = pixels.CreatePixelPointer()) {
                ushort* pixelsPtr = pixelPtr.Pointer;

                if (is8Bit) {
                    // 8 bit
                    for (int i = 0; i < nPixel; i++) {
                        var data = pixelsPtr[i];
                        // Keeps the high byte, so 0xABCD becomes 0xAB.
                        bytes[i] = (byte)((data >> 8) & 0xFF);
                    }
                }
                else {
                    // 16 bit
                    for (int i = 0; i < nPixel; i++) {
                        var idx = 2 * i;
                        var data = pixelsPtr[i];
                        // Low byte first, little-endian order for the Gray16 format.
                        bytes[idx+0] = (byte)(data & 0xFF);
                        bytes[idx+1] = (byte)((data >> 8) & 0xFF);
                    }
                }
            }
            // write all of the pixels at once.
            Write(new IntPtr(bytes), nByte, ImageType.Mono);
        }

        /// <summary>
        /// Pin the <code>bytesFile</code> and have its values directly copied into
        /// the <c>WritableBitmap</c>. 
        /// </summary>
        private unsafe void SetColour(IIxsalinMemoryMappedFile bytesFile, IImageDetails imageDetails) {
            int width = imageDetails.Width;
            int height = imageDetails.Height;
            int nPixel = imageDetails.NmrPixel();
            
            using(IBytePointer bytePointer = bytesFile.CreateBytePointer()) {
                // Three bytes per pixel, matching Bgr24, so 1000 pixels need 3000 bytes already
                // laid out as blue, green, red.
                Write(new IntPtr(bytePointer.Pointer), 3 * nPixel, ImageType.Colour);
            }
        }

        /// <summary>
        /// This is a slow method which copies the values out of a <code>IPixelList</code>
        /// into an array which is then passed into <c>WritableBitmap</c>.
        /// </summary>
        private unsafe void SetColour(IColourImage image, bool is8Bit) {
            int width = image.Width();
            int height = image.Height();
            int nPixel = image.NmrPixel();

            // calc nmr bytes
            int nByte = CalcNmrBytes(width, nPixel, is8Bit);

            if (this.UseMemoryMappedFile.Value) {
                // based upon the memory mapped file
                memoryMappedFile.SetSize(nByte);
                using(IBytePointer bytePointer = memoryMappedFile.CreateBytePointer()) {
                    SetColour(image, is8Bit, bytePointer.Pointer, nByte);
                }
            }
            else {
                // since its not important to take the copy using pinned memory, just use
                // the normal bytes array for simplicity.
                // check the cached array is big enough.
                if (bytes.Length < nByte) {
                    bytes = new byte[nByte];
                }

                fixed (byte* bytePtr = bytes) {
                    SetColour(image, is8Bit, bytePtr, nByte);
                }
            }
        }

        /// <summary>
        /// Copies the <code>image</code> into the <code>bytes</code> buffer.
        /// </summary>
        private unsafe void SetColour(IColourImage image, bool is8Bit, byte* bytes, int nByte) {
            // The loops advance bytes, so the start is kept for the final Write.
            byte* bytePtr = bytes; // save initial bytes location

            int width = image.Width();
            int height = image.Height();
            int nPixel = image.NmrPixel();

            using (IBytePointer redPixelsPtr = image.RedPixels.CreateBytesPointer())
            using (IBytePointer bluePixelsPtr = image.BluePixels.CreateBytesPointer())
            using (IBytePointer greenPixelsPtr = image.GreenPixels.CreateBytesPointer()) {
                byte* red = redPixelsPtr.Pointer;
                byte* blue = bluePixelsPtr.Pointer;
                byte* green = greenPixelsPtr.Pointer;

                // Each pass writes two pixels; with an odd pixel count the last pixel is copied after.
                int nPixelHalf = nPixel / 2;
                if (is8Bit) {
                    // 8 bit
                    for (int i = 0; i < nPixelHalf; i++) {
                        *bytes = blue[1];
                        bytes[1] = green[1];
                        bytes[2] = red[1];

                        bytes[3] = blue[3];
                        bytes[4] = green[3];
                        bytes[5] = red[3];

                        // step bytes
                        bytes = bytes + 6;

                        // step others
                        red = red + 4;
                        green = green + 4;
                        blue = blue + 4;
                    }
                }
                else {
                    // 16 bit
                    for (int i = 0; i < nPixelHalf; i++) {
                        *bytes = *red;
                        bytes[1] = red[1];
                        bytes[2] = *green;
                        bytes[3] = green[1];
                        bytes[4] = *blue;
                        bytes[5] = blue[1];

                        bytes[6] = red[2];
                        bytes[7] = red[3];
                        bytes[8] = green[2];
                        bytes[9] = green[3];
                        bytes[10] = blue[2];
                        bytes[11] = blue[3];

                        // step bytes
                        bytes = bytes + 12;

                        // step others
                        red = red + 4;
                        green = green + 4;
                        blue = blue + 4;
                    }
                }
                if ((nPixel & 1) != 0) {
                    if (is8Bit) {
                        *bytes = blue[1];
                        bytes[1] = green[1];
                        bytes[2] = red[1];
                    }
                    else {
                        *bytes = *red;
                        bytes[1] = red[1];
                        bytes[2] = *green;
                        bytes[3] = green[1];
                        bytes[4] = *blue;
                        bytes[5] = blue[1];
                    }
                }
            }
            // write all of the pixels at once.
            Write(new IntPtr(bytePtr), nByte, ImageType.Colour);
        }

        /// <summary>
        /// Write the pixels in the <code>bytesPtr</code> onto the bitmap.
        /// </summary>
        public void Write(IntPtr pointer, int length, ImageType type) {
            // based on the type of data being copied in, need to handle/generate the
            // data type stride quantity.
            switch (type) {
                // Stride is the row width in bytes, so 100 pixels of Gray8 give 100 and of Bgr24
                // give 300; length must cover height times stride.
                case ImageType.Mono:
                    // 8 Bit colour and Mono are effectively the same copy
                    // as they have the same stride
                    bitmap.WritePixels(
                        new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight),
                        pointer,
                        length,
                        bitmap.PixelWidth * bitmap.Format.BitsPerPixel / 8
                    );
                    break;

                case ImageType.Colour:
                    // colour is slightly different stride then mono.
                    bitmap.WritePixels(
                        new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight),
                        pointer,
                        length,
                        bitmap.PixelWidth * bitmap.Format.BitsPerPixel / 8
                    );
                    break;
            }
        }

        /// <see cref="IIxsalinBitmap#GetBitmapAs(Type)"/>
        public T GetBitmapAs<T>() where T : class {
            // Null when T is not a type the WriteableBitmap can be cast to, or before any Update
            // has built a bitmap.
            return bitmap as T;
        }

        /// <summary>
        /// Calculates the number of bytes required to copy the colour image
        /// out.
        /// </summary>
        public static int CalcNmrBytes(int width, int nPixel, bool is8Bit) {
            // calculate the stride and final length
            PixelFormat pixelFormat = is8Bit ? PixelFormats.Bgr24 : PixelFormats.Rgb48;
            // stride is computed but not used in the returned length.
            int stride = (width * pixelFormat.BitsPerPixel + 7) / 8;
            // 8 bit gives 3 bytes per pixel and 16 bit gives 6, so 1000 pixels need 3000 or 6000
            // bytes.
            return (is8Bit ? 3 : 6) * nPixel;
        }
    }
}
