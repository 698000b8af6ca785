/*
 * Builds an uncompressed 24-bit BMP in memory and reads one back from disk. Every SetFrom overload
 * follows the same order. SetDetails first sizes the shared header, info and byte buffer. Then
 * both headers are serialised from position 0, and pixels are written from header.Offset onward.
 * Each pixel takes three bytes in blue, green, red order, and each row is padded to RowBytes.
 * Sixteen-bit samples keep only their high byte on the way out. ReadFromFile widens each byte back
 * to the high byte of a ushort. The buffer is reused across calls, so Bytes and GetBytes expose
 * the most recent bitmap.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class BitmapCreator : IBitmap
	{
		#region Construction
		public BitmapCreator()
		{
			header = new BitmapHeader();
			info = new BitmapInfo();
		}
		#endregion

		#region IBitmap members
		void SetDetails(IImageDetails details)
		{
			SetDetails(details.Width, details.Height);
		}
		/// <summary>
		/// Fixes every header field for a plain uncompressed 24-bit image and sizes the buffer to
		/// match. For width 5 and height 2, RowBytes gives 16, so the image takes 32 bytes and the
		/// file 86.
		/// </summary>
		void SetDetails(int width, int height)
		{
			// each row is padded to a multiple of four bytes, as the format requires
			int nmrImageBytes = RowBytes(width) * height; 
			
			// 54 is the 14-byte BMP file header plus the 40-byte info header, so pixel data starts
			// immediately after them.
			header.Offset = 54;
			header.FileSize = header.Offset + nmrImageBytes;

			info.HeaderSize = 40;
			info.Width = width;
			info.Height = height;
			info.ColourPlanes = 1;
			info.BitsPerPixel = 24;
			info.CompressionMethod = 0;
			info.ImageSize = nmrImageBytes;
            info.HorizontalResolution = 0;
            info.VerticalResolution = 0;
            info.NumberOfColours = 0;
            info.NumberOfImportantColours = 0;			

			// Must run before any writing, because the WriteTo calls and pixel loops index into
			// this buffer.
			AssertBytes(header.FileSize);
		}
        /// <summary>
        /// If the image's type is neither Mono nor Colour, or the cast to the matching interface
        /// fails, only the headers are written and the pixel area keeps its earlier contents.
        /// </summary>
        public void SetFrom(IImage image)
        {
            SetDetails(image.Details);
            int nPixel = image.NmrPixel();

            int position = 0;
            header.WriteTo(bytes, ref position);
            info.WriteTo(bytes, ref position);

            // Jumps to the header's declared offset rather than trusting where WriteTo stopped, so
            // pixel data always begins at byte 54.
            position = header.Offset;

		    switch(image.Type)
            {
                case ImageType.Mono:
                    IMonoImage monoImage = image as IMonoImage;
                    if (monoImage == null)
                    {
                        return;
                    }
                    // Passing the single grey plane as red, green and blue gives three equal bytes
                    // per pixel, which is grey in a colour BMP.
                    AddTo(this.bytes, ref position, nPixel, monoImage.Pixels, monoImage.Pixels, monoImage.Pixels);
                    break;
			    case ImageType.Colour:
                    IColourImage colourImage = image as IColourImage;
                    if (colourImage == null)
                    {
                        return;
                    }
                    AddTo(this.bytes, ref position, nPixel, colourImage.RedPixels, colourImage.GreenPixels, colourImage.BluePixels);
                    break;
            }
		}
        /// <summary>
        /// Takes pixels straight from a byte buffer with no 16-bit reduction. Mono reads one byte
        /// per pixel. Colour copies bytes already in three-per-pixel rows.
        /// </summary>
        public unsafe void SetFrom(IIxsalinMemoryMappedFile bytesFile, ImageType type, IImageDetails imageDetails)
        {
            SetDetails(imageDetails);
            int nPixel = imageDetails.NmrPixel();

            int position = 0;
            header.WriteTo(bytes, ref position);
            info.WriteTo(bytes, ref position);

            position = header.Offset;

            switch (type)
            {
                case ImageType.Mono:
                    using (IBytePointer ptr = bytesFile.CreateBytePointer())
                    {
                        byte* pixelBytes = ptr.Pointer;
                        for (int i = 0; i < nPixel; i++)
                        {
                            byte value = pixelBytes[i];
                            bytes[position++] = value;
                            bytes[position++] = value; 
                            bytes[position++] = value;
                            // After the last pixel of each row, skips the padding. For width 5,
                            // RowBytes is 16 and 15 bytes were written, so one byte is skipped.
                            if ((i + 1) % info.Width == 0) position += RowBytes(info.Width) - 3 * info.Width;
                        }
                    }
                    break;
                case ImageType.Colour:
                    using (IBytePointer ptr = bytesFile.CreateBytePointer())
                    {
                        for (int row = 0; row < info.Height; row++)
                        {
                            // Copies one row per call. The source offset steps by an unpadded 3 ×
                            // width, while the bitmap offset steps by the padded RowBytes, so
                            // padding is inserted between rows.
                            MemoryHelper.Copy(ptr, bytes, 3 * info.Width * row, position + RowBytes(info.Width) * row, 3 * info.Width);
                        }
                    }
                    break;
            }
        }
		/// <summary>
		/// The pixel count comes from the array length, not from width × height. Only Mono and
		/// Pseudocolour produce pixel bytes; any other type leaves just the headers.
		/// </summary>
		public void SetFrom(ushort[] img, ImageType type, int width, int height, int xOffset, int yOffset)
		{
			SetDetails(width, height);
			
			int nPixel = img.Length;
			
			int position = 0;
			header.WriteTo(bytes, ref position);
			info.WriteTo(bytes, ref position);
			
			position = header.Offset;

			if (type == ImageType.Mono || type == ImageType.Pseudocolour)
			{
				for (int i = 0; i < nPixel; i++)
				{
					// Keeps the high byte of the 16-bit sample; for example, 40000 >> 8 is 156.
					byte val = (byte)(img[i] >> 8);

					bytes[position++] = val;
					bytes[position++] = val;
					bytes[position++] = val;
					if ((i + 1) % width == 0) position += RowBytes(width) - 3 * width;
				}
			}
		}
		/// <summary>
		/// Rounds 3 × width up to a multiple of four. Width 5 gives (15 + 3) / 4 × 4 = 16, width 4
		/// gives 12, and width 0 gives 0.
		/// </summary>
		static int RowBytes(int width)
		{
			return (3 * width + 3) / 4 * 4;
		}
		/// <summary>
		/// Reallocates only when the required size changes. Repeated bitmaps of the same dimensions
		/// overwrite one array, and any padding bytes keep whatever that array already held.
		/// </summary>
		void AssertBytes(int nBytes)
		{
			if (this.bytes != null && this.bytes.Length == nBytes)
			{
				return;
			}
			this.bytes = new byte[nBytes];
		}
	    /// <summary>
	    /// Returns the internal buffer itself, so a later SetFrom on this instance overwrites the
	    /// array the caller holds.
	    /// </summary>
	    public byte[] GetBytes(IImage image)
	    {
	        SetFrom(image);
	        return bytes;
	    }
		/// <summary>
		/// Relies on info.Width already being set by SetDetails for the row padding. Each pointer
		/// is released by its using block even if the loop throws.
		/// </summary>
		unsafe void AddTo(byte[] bytes, ref int position, int nPixel, IPixelList red, IPixelList green, IPixelList blue)
		{
			using (IUShortPointer redPtr = red.CreatePixelPointer())
			{
				using (IUShortPointer greenPtr = green.CreatePixelPointer())
				{
					using (IUShortPointer bluePtr = blue.CreatePixelPointer())
					{
						ushort* redPixels = redPtr.Pointer;
						ushort* greenPixels = greenPtr.Pointer;
						ushort* bluePixels = bluePtr.Pointer;

						for (int i = 0; i < nPixel; i++)
						{
						    bytes[position++] = (byte) (bluePixels[i] >> 8);
						    bytes[position++] = (byte) (greenPixels[i] >> 8);
						    bytes[position++] = (byte) (redPixels[i] >> 8);
						    if ((i + 1) % info.Width == 0) position += RowBytes(info.Width) - 3 * info.Width;
						}
					}
				}
			}
		}
		#endregion


		#region More helpers for bmp
		public void SaveToFile(string file, IImage image)
		{
            byte[] bytes = GetBytes(image);
            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }            
		}
        /// <summary>
        /// Writes whatever buffer the last SetFrom or GetBytes left, so one of them must have run
        /// first. FileMode.Create replaces any existing file.
        /// </summary>
        public void SaveToFile(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }  
        }
		/// <summary>
		/// Loads a BMP as a ColourImage, overwriting this instance's header and info in the
		/// process. It returns null when the dimensions or offset are unusable or the file is too
		/// short for the declared pixel rows.
		/// </summary>
		public unsafe IImage ReadFromFile(string file)
		{
			byte[] bytes = null;
			int size = 0;
			using (StreamReader sr = new StreamReader(file))
			{
				size = (int)sr.BaseStream.Length;
				bytes = new byte[size];
				sr.BaseStream.Read(bytes, 0, size);

			}
			if (bytes == null)
			{
				return null;
			}

			int position = 0;
			header.ReadFrom(bytes, ref position);
			info.ReadFrom(bytes, ref position);

			if (info.Width <= 0 || info.Height <= 0 || header.Offset < 0)
			{
				return null;
			}
			long nImageLong = (long)info.Width * info.Height;
			// The width × height product and the data extent are computed in long so large header
			// values cannot wrap. For width 5, height 2 and offset 54, the file must be at least
			// 54 + 32 = 86 bytes.
			if (nImageLong > int.MaxValue || header.Offset + (long)RowBytes(info.Width) * info.Height > size)
			{
				return null;
			}

			position = header.Offset;
			int nImage = (int)nImageLong;
			PixelList red = new PixelList(info.Width, info.Height);
			PixelList green = new PixelList(info.Width, info.Height);
			PixelList blue = new PixelList(info.Width, info.Height);
			using (IUShortPointer redPtr = red.CreatePixelPointer())
			{
			    using (IUShortPointer greenPtr = green.CreatePixelPointer())
			    {
			        using (IUShortPointer bluePtr = blue.CreatePixelPointer())
			        {
			            ushort* redPixels = redPtr.Pointer;
			            ushort* greenPixels = greenPtr.Pointer;
			            ushort* bluePixels = bluePtr.Pointer;

			            for (int i = 0; i < nImage; i++)
			            {
			                // Shifting left by 8 restores the byte as the high byte, so 0xAB
			                // becomes 0xAB00. The low byte dropped when writing cannot be
			                // recovered.
			                bluePixels[i] = (ushort)(bytes[position++] << 8);
			                greenPixels[i] = (ushort)(bytes[position++] << 8);
			                redPixels[i] = (ushort)(bytes[position++] << 8);
			                if ((i + 1) % info.Width == 0) position += RowBytes(info.Width) - 3 * info.Width;
			            }
			        }
			    }
			}
			// Origin 0,0, binning 1, pixel size 1.0, zero exposure, the current time and zero
			// Bayer offsets, matching the argument order Camera uses when it builds ImageDetails.
			return new ColourImage(new ImageDetails(0, 0, info.Width, info.Height, 1, 1, 1.0, 1.0, TimeSpan.Zero, DateTime.Now, 0, 0), red, green, blue);
		}
		#endregion

		#region IBitmap Members

	    public IBitmapHeader Header
	    {
	        get { return header; }
	    }

	    public IBitmapInfo Info
	    {
	        get { return info; }
	    }

	    public byte[] Bytes
	    {
	        get { return bytes; }
	    }

		#endregion
	    #region Members
        /// <summary>
        /// Every SetFrom and ReadFromFile overwrites these, so Header and Info always describe the
        /// last bitmap built or read.
        /// </summary>
        BitmapHeader header;
        BitmapInfo info;
	    byte[] bytes;
        #endregion
	}
}
