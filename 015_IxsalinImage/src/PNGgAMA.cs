/*
 * Parses a PNG gAMA chunk into one big-endian 32-bit gamma value, after checking its length and
 * CRC.
 */
using System;

namespace Ixsalin.Image
{
    public class PNGgAMA : PNGChunkBase, IPNGgAMA
    {
        public PNGgAMA()
        {
        }

        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            // A failed check leaves Gamma at its previous value, which is zero for a new object.
            if (length < 4 || !CheckCRC(data, position, length))
            {
                return false;
            }

            Gamma = Core.BytesHelper.GetUInt32MSB(ref position, data);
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
                return 4;
            }
        }


        public UInt32 Gamma { get; private set; }
    }
}
