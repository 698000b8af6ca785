/*
 * Computes the CRC-32 used by PNG chunks from a 256-entry lookup table built once in the static
 * constructor.
 */
namespace Ixsalin.Image
{
    public class PNGCRCCalc
    {
        /// <summary>
        /// The table field is declared below, but static field initialisers run before this body,
        /// so crcTable is already allocated when the loop fills it.
        /// </summary>
        static PNGCRCCalc()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;

                for (int k = 0; k < 8; k++)
                {
                    if ((c & 1) == 1)
                    {
                        // Step of the reflected CRC-32 polynomial; each entry is the CRC of one
                        // byte after eight shifts.
                        c = (0xedb88320) ^ (c >> 1);
                    }
                    else
                        c = c >> 1;
                }

                crcTable[n] = c;
            }
        }

        private static uint[] crcTable = new uint[256];


        /// <summary>
        /// Starts from all ones, does one table lookup per byte for nByte bytes from position, and
        /// inverts the result.
        /// </summary>
        public static uint CalcCRC(byte[] data, int position, int nByte)
        {
            uint c = uint.MaxValue;
            for (int n = 0; n < nByte; n++)
                c = crcTable[(c ^ data[position + n]) & 255] ^ (c >> 8);
            
            return c ^ (uint.MaxValue);
        }
    }
}
