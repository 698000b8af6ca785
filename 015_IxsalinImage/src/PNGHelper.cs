/*
 * Creates a PNG reader and has it parse a fixed image file from disk.
 */
namespace Ixsalin.Image
{
    public class PNGHelper
    {
        public static byte[] CreateMonoPNG(IPixelList pixels)
        {
            PNG png = new PNG();

            png.ReadFromFile(@"C:\Ixsalin\Images\IxsalinHorizonASCOM.png");

            return null;
        }
    }
}
