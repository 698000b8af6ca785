/*
 * Parses a PNG pHYs chunk into horizontal and vertical pixel densities and a unit byte. It
 * requires at least 9 data bytes and a matching CRC.
 */
using System;

namespace Ixsalin.Image
{
    public class PNGpHYs : PNGChunkBase, IPNGpHYs
    {
        public PNGpHYs()
        {
        }

        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (length < 9 || !CheckCRC(data, position, length))
            {
                return false;
            }

            PixelsPerUnitX = Core.BytesHelper.GetUInt32MSB(ref position, data);
            PixelsPerUnitY = Core.BytesHelper.GetUInt32MSB(ref position, data);
            // The unit byte is cast without a range check, so values other than 0 or 1 yield
            // unnamed enum values.
            UnitSpecifier = (PNGpHYsUnitSpecifier)data[position++];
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
                return 9;
            }
        }


        public uint PixelsPerUnitX { get; private set; }
        public uint PixelsPerUnitY { get; private set; }
        public PNGpHYsUnitSpecifier UnitSpecifier { get; private set; }
    }
}
