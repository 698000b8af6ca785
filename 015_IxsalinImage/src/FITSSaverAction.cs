/*
 * Saves a pixel list as a FITS file by passing it, with the header and 8-bit flag, to FITSParser,
 * to either a path or a stream; App is a shared instance.
 */
using System.IO;
namespace Ixsalin.Image
{
    public class FITSSaverAction : IFITSSaverAction
    {
        public void Save(IPixelList pixels, string path, FITSHeader header, bool is8Bit)
        {
            FITSParser.SaveFitsFile(path, header, pixels, is8Bit);
        }

        public void Save(IPixelList pixels, Stream outStream, FITSHeader header, bool is8Bit)
        {
            FITSParser.SaveFitsFile(outStream, header, pixels, is8Bit);
        }

        public static IFITSSaverAction App = new FITSSaverAction();
    }
}
