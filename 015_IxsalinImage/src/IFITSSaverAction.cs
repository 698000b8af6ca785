/*
 * Writes a pixel list with a header as FITS, either to a file path or to an open stream,
 * optionally as 8-bit data.
 */
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFITSSaverAction
	{
		void Save(IPixelList pixels, string path, FITSHeader header, bool is8Bit);
		void Save(IPixelList pixels, Stream outStream, FITSHeader header, bool is8Bit);		
	}
}
