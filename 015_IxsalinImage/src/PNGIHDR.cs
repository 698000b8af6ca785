/*
 * Parses the PNG header chunk. After a length and CRC check, it reads width and height as
 * big-endian 32-bit values, then five single-byte format codes, advancing the caller's position
 * through all 13 data bytes.
 */
using System;

namespace Ixsalin.Image
{
    public class PNGIHDR : PNGChunkBase, IPNGIHDR
    {
        public PNGIHDR()
        {
            Width = 0;
            Height = 0;

            BitDepth = 0;
            ColourType = 0;
            CompressionMethod = 0;
            FilterMethod = 0;
            InterlaceMethod = 0;
        }

        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            // Headers shorter than 13 bytes are refused before any field is touched, so a failed
            // read leaves the previous values in place.
            if (length < 13 || !CheckCRC(data, position, length))
            {
                return false;
            }

            // Values above int.MaxValue become negative in the cast.
            Width = (int)Core.BytesHelper.GetUInt32MSB(ref position, data);
            Height = (int)Core.BytesHelper.GetUInt32MSB(ref position, data);

            BitDepth = data[position++];
            ColourType = data[position++];
            CompressionMethod = data[position++];
            FilterMethod = data[position++];
            InterlaceMethod = data[position++];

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
                return 13;
            }
        }


        public int Width { get; set; }
        public int Height { get; set; }

        public byte BitDepth { get; set; }
        public byte ColourType { get; set; }
        public byte CompressionMethod { get; set; }
        public byte FilterMethod { get; set; }
        public byte InterlaceMethod { get; set; }
    }
}
