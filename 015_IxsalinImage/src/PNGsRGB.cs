/*
 * Parses a PNG sRGB chunk, reading one rendering intent byte after checking that at least one data
 * byte is present and the CRC matches.
 */
using System;

namespace Ixsalin.Image
{
    public class PNGsRGB : PNGChunkBase, IPNGsRGB
    {
        public PNGsRGB()
        {
        }

        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (length < 1 || !CheckCRC(data, position, length))
            {
                return false;
            }

            // Bytes above 3 cast to unnamed enum values rather than failing.
            RenderingIntent = (PNGsRGBRenderingIntent)data[position++];
            return true;
        }
        
        public void WriteTo(byte[] data, ref int position)
        {
            throw new NotSupportedException();
        }

        public int NmrDataBytes
        {
            get
            { 
                return 1;
            }
        }


        public PNGsRGBRenderingIntent RenderingIntent { get; private set; }
    }
}
