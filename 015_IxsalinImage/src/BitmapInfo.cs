/*
 * Reads and writes the 40-byte BMP info header in a fixed little-endian order. There are nine
 * 32-bit fields, with colour planes and bits per pixel stored as the only 16-bit ones. WriteTo
 * uses the same order as ReadFrom, so a header that is read and written back keeps its layout, and
 * both advance position by 40.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class BitmapInfo : IBitmapInfo {
		public BitmapInfo() {			
			this.HeaderSize = 0;
			this.Width = 0;
			this.Height = 0;
			this.ColourPlanes = 0;
			this.BitsPerPixel = 0;
			this.CompressionMethod = 0;
			this.ImageSize = 0;
			this.HorizontalResolution = 0;
			this.VerticalResolution = 0;
			this.NumberOfColours = 0;
			this.NumberOfImportantColours = 0;
		}

		/// <summary>
		/// Always returns true. HeaderSize is not checked, so any header is read with this 40-byte
		/// layout.
		/// </summary>
		public bool ReadFrom(byte[] data, ref int position) {
			this.HeaderSize = BytesHelper.GetInt32LSB(ref position, data);
			this.Width = BytesHelper.GetInt32LSB(ref position, data);
			this.Height = BytesHelper.GetInt32LSB(ref position, data);
			this.ColourPlanes = BytesHelper.GetInt16LSB(ref position, data);
			this.BitsPerPixel = BytesHelper.GetInt16LSB(ref position, data);
			this.CompressionMethod = BytesHelper.GetInt32LSB(ref position, data);
			this.ImageSize = BytesHelper.GetInt32LSB(ref position, data);
			this.HorizontalResolution = BytesHelper.GetInt32LSB(ref position, data);
			this.VerticalResolution = BytesHelper.GetInt32LSB(ref position, data);
			this.NumberOfColours = BytesHelper.GetInt32LSB(ref position, data);
			this.NumberOfImportantColours = BytesHelper.GetInt32LSB(ref position, data);
			return true;
		}

		public void WriteTo(byte[] data, ref int position) {
			BytesHelper.SetInt32LSB(ref position, HeaderSize, data);
			BytesHelper.SetInt32LSB(ref position, Width, data);
			BytesHelper.SetInt32LSB(ref position, Height, data);
			// These two fields are written as 16 bits each, matching the GetInt16LSB reads.
			BytesHelper.SetInt16LSB(ref position, ColourPlanes, data);
			BytesHelper.SetInt16LSB(ref position, BitsPerPixel, data);
			BytesHelper.SetInt32LSB(ref position, CompressionMethod, data);
			BytesHelper.SetInt32LSB(ref position, ImageSize, data);
			BytesHelper.SetInt32LSB(ref position, HorizontalResolution, data);
			BytesHelper.SetInt32LSB(ref position, VerticalResolution, data);
			BytesHelper.SetInt32LSB(ref position, NumberOfColours, data);
			BytesHelper.SetInt32LSB(ref position, NumberOfImportantColours, data);
		}

		public int HeaderSize { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int ColourPlanes { get; set; }
		public int BitsPerPixel { get; set; }
		public int CompressionMethod { get; set; }
		public int ImageSize { get; set; }
		public int HorizontalResolution { get; set; }
		public int VerticalResolution { get; set; }
		public int NumberOfColours { get; set; }
		public int NumberOfImportantColours { get; set; }
    }
}
