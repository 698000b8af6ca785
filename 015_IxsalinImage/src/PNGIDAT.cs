/*
 * Reads a PNG image data chunk by checking its CRC and stepping past the data without decoding it.
 */
using System;

namespace Ixsalin.Image
{
    public class PNGIDAT : PNGChunkBase, IPNGIDAT
    {
        public PNGIDAT()
        {
        }

        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (!CheckCRC(data, position, length))
            {
                return false;
            }

            // Leaves position on the CRC, so the caller's extra 4 lands on the next record.
            position += length;
            return true;
        }
        
        public void WriteTo(byte[] data, ref int position)
        {
            throw new NotSupportedException();
        }

        public int NmrDataBytes { get; private set; }
    }
}
