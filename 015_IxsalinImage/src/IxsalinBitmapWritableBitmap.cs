/*
 * Copies camera image data into a WPF WriteableBitmap. Each Update overload first calls
 * AssertWritableBitmap, which rebuilds the bitmap only when the width, height or image type
 * changes, and then dispatches on Mono or Colour. The IImage overload converts 16-bit samples into
 * the bitmap's pixel layout in a staging buffer. UseMemoryMappedFile chooses that buffer: either
 * the memory mapped file or a reusable byte array. The memory mapped file overload passes already
 * formatted bytes straight through. Every path ends in Write, which copies the whole frame in one
 * call, and both overloads fix the depth at 8 bits.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class IxsalinBitmapWritableBitmap : IxsalinBitmapBase,
        IIxsalinBitmapEditor
    {
        /// <summary>
        /// These three fields record the shape of the current bitmap; AssertWritableBitmap compares
        /// each new frame against them to decide whether to reallocate.
        /// </summary>
        private int width;
        private int height;
        private ImageType type;

        private System.Windows.Media.Imaging.WriteableBitmap bitmap;

        /// <summary>
        /// Staging buffer for the non memory mapped path. It only grows, so a smaller frame reuses
        /// the larger array and only its first nBytes are written.
        /// </summary>
        private byte[] bytes;

        /// <summary>
        /// Alternative staging buffer, resized to each frame's byte count when UseMemoryMappedFile
        /// is set.
        /// </summary>
        private IIxsalinMemoryMappedFile memoryMappedFile;

        public IxsalinBitmapWritableBitmap(IIxsalinMemoryMappedFileFactory mmfFactory
            )
            : base(BitmapType.WritableBitmap)
        {
            width = 0;
            height = 0;
            type = ImageType.Mono;

            bitmap = null;
            bytes = new byte[0];
            memoryMappedFile = mmfFactory.Create("IxsalinBitmapWritableBitmap");
        }

        public void Update(IImage image)
        {
            if (image == null)
            {
                return;
            }

            // Fixed at 8 bits, which selects Gray8 or Bgr24 and the high-byte conversion below.
            bool is8Bit = true;

            // Must run before conversion, so the bitmap exists and matches this frame's size by
            // the time Write is reached.
            AssertWritableBitmap(image.Details, image.Type, is8Bit);

            IPixelList mainPixelList = image.GetMainPixelList();

            // Image types other than Mono and Colour write nothing.
            switch (image.Type)
            {
                case ImageType.Mono:
                    SetMono(mainPixelList, is8Bit);
                    break;
                case ImageType.Colour:
                    SetColour(image as IColourImage, is8Bit);
                    break;
            }
        }

        /// <summary>
        /// Writes bytes that are already in the bitmap's pixel layout, with no conversion. With the
        /// 8-bit formats chosen here, that means one grey byte per pixel for Mono and three bytes
        /// in blue, green, red order for Colour.
        /// </summary>
        public void Update(IIxsalinMemoryMappedFile bytesFile, ImageType type,
            IImageDetails imageDetails)
        {
            if (bytesFile == null)
            {
                return;
            }

            bool is8Bit = true;

            AssertWritableBitmap(imageDetails, type, is8Bit);

            switch (type)
            {
                case ImageType.Mono:
                    SetMono(bytesFile, imageDetails);
                    break;
                case ImageType.Colour:
                    SetColour(bytesFile, imageDetails);
                    break;
            }
        }

        private void AssertWritableBitmap(IImageDetails imageDetails, 
            ImageType type, bool is8Bit)
        {
            // This early exit keeps the existing bitmap, so a stream of same-sized frames reuses
            // one WriteableBitmap instead of allocating one per frame.
            if (width == imageDetails.Width &&
                height == imageDetails.Height &&
                this.type == type)
            {
                return;
            }

            width = imageDetails.Width;
            height = imageDetails.Height;
            this.type = type;

            // Both formats use 96 DPI, so one image pixel maps to one device independent unit.
            switch (type)
            {
                case ImageType.Mono:
                    bitmap = new System.Windows.Media.Imaging.WriteableBitmap(
                        width, height,
                        96.0, 96.0, 
                        is8Bit ? System.Windows.Media.PixelFormats.Gray8 : 
                                 System.Windows.Media.PixelFormats.Gray16,
                        null
                        );
                    break;
                case ImageType.Colour:
                    bitmap = new System.Windows.Media.Imaging.WriteableBitmap(
                        width, height,
                        96.0, 96.0,
                        is8Bit ? System.Windows.Media.PixelFormats.Bgr24 : 
                                 System.Windows.Media.PixelFormats.Rgb48,
                        null
                        );
                    break;
            }
        }

        private unsafe void SetMono(IIxsalinMemoryMappedFile bytesFile, 
            IImageDetails imageDetails)
        {
            int width = imageDetails.Width;
            int height = imageDetails.Height;

            int nPixel = imageDetails.NmrPixel();

            using (IBytePointer pointer = bytesFile.CreateBytePointer())
            {
                // The length is one byte per pixel, as Gray8 expects.
                Write((IntPtr)pointer.Pointer, nPixel, ImageType.Mono);
            }
        }

        private unsafe void SetMono(IPixelList pixels, bool is8Bit)
        {
            int width = pixels.Width;
            int height = pixels.Height;

            int nPixel = pixels.NmrPixel;

            // For example, 1000 by 800 pixels gives 800000 bytes at 8 bits or 1600000 at 16 bits.
            int nBytes = is8Bit ? nPixel : 2 * nPixel;

            // if using a memory mapped file
            if (UseMemoryMappedFile.Value)
            {
                // The file is sized to exactly nBytes before the pointer is taken, because the
                // converter writes that many bytes through it.
                memoryMappedFile.SetSize(nBytes);

                using (IBytePointer pointer = memoryMappedFile.CreateBytePointer())
                {
                    SetMono(pixels, is8Bit, pointer.Pointer, nBytes);
                }
            }
            else
            {
                // assert the bytes
                if (bytes.Length < nBytes)
                {
                    bytes = new byte[nBytes];
                }

                // Pinning keeps the array from moving while its raw pointer is in use; inside this
                // block the local name hides the field.
                fixed (byte* bytes = this.bytes)
                {
                    SetMono(pixels, is8Bit, bytes, nBytes);
                }
            }
        }

        private unsafe void SetMono(IPixelList pixels, bool is8Bit,
            byte* bytes, int nByte)
        {
            int width = pixels.Width;
            int height = pixels.Height;

            int nPixel = pixels.NmrPixel;

            using (IUShortPointer wordsP = pixels.CreatePixelPointer())
            {
                ushort* words = wordsP.Pointer;

                // copy into bytes
                if (is8Bit)
                {
                    // 8-bit output keeps only the high byte of each sample: 51200 (0xC800) becomes
                    // 200.
                    for (int i = 0; i < nPixel; i++)
                    {
                        ushort word = words[i];
                        bytes[i] = (byte)((word >> 8) & 0xff);
                    }
                }
                else
                {
                    // 16-bit output stores each sample low byte first, so 0xC812 becomes 0x12
                    // followed by 0xC8.
                    for (int i = 0; i < nPixel; i++)
                    {
                        int index = 2 * i;

                        ushort word = words[i];

                        bytes[index] = (byte)(word & 0xff);
                        bytes[index + 1] = (byte)((word >> 8) & 0xff);
                    }
                }
            }

            Write((IntPtr)bytes, nByte, ImageType.Mono);
        }

        private unsafe void SetColour(IIxsalinMemoryMappedFile bytesFile, 
            IImageDetails imageDetails)
        {
            int width = imageDetails.Width;
            int height = imageDetails.Height;

            int nPixel = imageDetails.NmrPixel();

            using (IBytePointer pointer = bytesFile.CreateBytePointer())
            {
                // Three bytes per pixel, matching Bgr24, so the file must already hold blue,
                // green, red triplets for every pixel.
                Write((IntPtr)pointer.Pointer, 3 * nPixel, ImageType.Colour);
            }
        }

        private unsafe void SetColour(IColourImage image, bool is8Bit)
        {
            int width = image.Width();
            int height = image.Height();

            int nPixel = image.NmrPixel();

            // Three bytes per pixel at 8 bits and six at 16 bits, so 1000 by 800 pixels needs
            // 2400000 or 4800000 bytes.
            int nBytes = CalcNmrBytes(width, nPixel, is8Bit);

            // if using a memory mapped file
            if (UseMemoryMappedFile.Value)
            {
                memoryMappedFile.SetSize(nBytes);

                using (IBytePointer pointer = memoryMappedFile.CreateBytePointer())
                {
                    SetColour(image, is8Bit, pointer.Pointer, nBytes);
                }
            }
            else
            {
                // assert the bytes
                if (bytes.Length < nBytes)
                {
                    bytes = new byte[nBytes];
                }

                fixed (byte* bytes = this.bytes)
                {
                    SetColour(image, is8Bit, bytes, nBytes);
                }
            }
        }

        private unsafe void SetColour(IColourImage image, bool is8Bit,
            byte* bytes, int nByte)
        {
            // Keeps the buffer start, because the loops below advance bytes and Write needs the
            // beginning.
            byte* bytes0 = bytes;

            int width = image.Width();
            int height = image.Height();

            int nPixel = image.NmrPixel();

            // Each colour plane is read as raw bytes, two per sample, so every loop pass steps
            // each channel pointer by 4 for a pair of pixels.
            using (IBytePointer redP = image.RedPixels.CreateBytesPointer())
            using (IBytePointer blueP = image.BluePixels.CreateBytesPointer())
            using (IBytePointer greenP = image.GreenPixels.CreateBytesPointer())
            {
                byte* red = redP.Pointer;
                byte* blue = blueP.Pointer;
                byte* green = greenP.Pointer;

                // do divide by 2
                int p = nPixel / 2;

                // Each loop pass handles two pixels. With 5 pixels, p is 2 and the passes cover
                // pixels 0 to 3, and the odd-count block below writes pixel 4.
                if (is8Bit)
                {
                    for (int i = 0; i < p; i++)
                    {
                        // Byte 1 of each two-byte sample is its high byte on a little-endian
                        // machine. Channels are written blue, green, red to match Bgr24.
                        bytes[0] = blue[1];
                        bytes[1] = green[1];
                        bytes[2] = red[1];

                        bytes[3] = blue[3];
                        bytes[4] = green[3];
                        bytes[5] = red[3];

                        bytes += 6;

                        red += 4;
                        green += 4;
                        blue += 4;
                    }
                }
                else
                {
                    for (int i = 0; i < p; i++)
                    {
                        // 16-bit output keeps both bytes of each sample in their source order and
                        // writes red, green, blue to match Rgb48.
                        bytes[0] = red[0];
                        bytes[1] = red[1];

                        bytes[2] = green[0];
                        bytes[3] = green[1];

                        bytes[4] = blue[0];
                        bytes[5] = blue[1];

                        bytes[6] = red[2];
                        bytes[7] = red[3];

                        bytes[8] = green[2];
                        bytes[9] = green[3];

                        bytes[10] = blue[2];
                        bytes[11] = blue[3];


                        bytes += 12;

                        red += 4;
                        green += 4;
                        blue += 4;
                    }
                }

                // copy the last pixel when the count is odd
                if ((nPixel & 1) != 0)
                {
                    // After the loop the pointers already sit on the last pixel, so offsets 0 and
                    // 1 address it, just as in a single loop pass.
                    if (is8Bit)
                    {
                        bytes[0] = blue[1];
                        bytes[1] = green[1];
                        bytes[2] = red[1];
                    }
                    else
                    {
                        bytes[0] = red[0];
                        bytes[1] = red[1];

                        bytes[2] = green[0];
                        bytes[3] = green[1];

                        bytes[4] = blue[0];
                        bytes[5] = blue[1];
                    }
                }
            }

            Write((IntPtr)bytes0, nByte, ImageType.Colour);
        }

        /// <summary>
        /// Copies length bytes from pointer over the whole bitmap, so the bitmap must already
        /// exist, which means an Update must have run first. The stride is width times bytes per
        /// pixel; for example, 1000 pixels of Bgr24 gives 3000. The buffer therefore carries no row
        /// padding.
        /// </summary>
        public void Write(IntPtr pointer, int length, ImageType type)
        {
            switch (type)
            {
                case ImageType.Mono:
                    bitmap.WritePixels(
                        new System.Windows.Int32Rect(0, 0, 
                            bitmap.PixelWidth, bitmap.PixelHeight),
                        pointer, 
                        length, 
                        bitmap.PixelWidth * bitmap.Format.BitsPerPixel / 8
                        );
                    break;
                case ImageType.Colour:
                    bitmap.WritePixels(
                        new System.Windows.Int32Rect(0, 0,
                            bitmap.PixelWidth, bitmap.PixelHeight),
                        pointer,
                        length,
                        bitmap.PixelWidth * bitmap.Format.BitsPerPixel / 8
                        );
                    break;
            }
        }

        /// <summary>
        /// Returns null when no bitmap has been created yet or when it is not a T.
        /// </summary>
        public T GetBitmapAs<T>() where T : class
        {
            return bitmap as T;
        }

        /// <summary>
        /// Returns bytes per pixel times nPixel: 3 for Bgr24 and 6 for Rgb48. With no row padding
        /// this equals height times Write's stride, because each row is exactly width times bytes
        /// per pixel.
        /// </summary>
        public static int CalcNmrBytes(int width, int nPixel, bool is8Bit)
        {
            System.Windows.Media.PixelFormat pixelFormat = is8Bit ?
                System.Windows.Media.PixelFormats.Bgr24 :
                System.Windows.Media.PixelFormats.Rgb48;

            int bytesPerLine = (width * pixelFormat.BitsPerPixel + 7) / 8;
            int bytesPerPixel = is8Bit ? 3 : 6;

            int nBytes = bytesPerPixel * nPixel;

            return nBytes;
        }
    }
}
