/*
 * Reads and writes the 14-byte BMP file header: the "BM" signature, a little-endian file size,
 * four reserved bytes and the pixel-data offset. Both methods advance position past the bytes they
 * handle.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class BitmapHeader : IBitmapHeader {
		public BitmapHeader() {
			this.IsValid = false;
			this.Offset = 0;
		}

		public bool ReadFrom(byte[] data, ref int position) {
			IsValid = false;
			// On a signature mismatch it returns false with IsValid false, and position has
			// already moved past the byte checked.
			if (data[position++] != 'B') {
				return false;
			}
			if (data[position++] != 'M') {
				return false;
			}

			this.FileSize = BytesHelper.GetInt32LSB(ref position, data);
			// Skips the four reserved bytes that WriteTo writes as zero.
			position = position + 4;
			this.Offset = BytesHelper.GetInt32LSB(ref position, data);

			IsValid = true;
			return true;
		}

		public void WriteTo(byte[] data, ref int position) {
			data[position++] = (byte)'B';
			data[position++] = (byte)'M';

			BytesHelper.SetInt32LSB(ref position, FileSize, data);
			data[position++] = 0;
			data[position++] = 0;
			data[position++] = 0;
			data[position++] = 0;

			BytesHelper.SetInt32LSB(ref position, Offset, data);
		}

		public bool IsValid { get; set; }
		public int FileSize { get; set; }
		public int Offset { get; set; }
	}
}
