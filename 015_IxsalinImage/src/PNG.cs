/*
 * Parses a PNG file from disk into its known chunks. ReadFromFile loads the whole file, checks the
 * eight-byte PNG signature, then walks each record of length, type, data and CRC in order. IHDR,
 * sRGB, gAMA, pHYs and IDAT data go to their chunk objects, and every other type is skipped. Each
 * chunk reader moves the shared position forward as it reads, and the loop then steps over the
 * four CRC bytes. Any failed check returns false, and chunks parsed before the failure keep their
 * values.
 */
using System;
using System.Linq;
using System.Text;

namespace Ixsalin.Image
{
    /// <summary>
    /// Portable Network Graphics
    /// 
    /// http://en.wikipedia.org/wiki/Portable_Network_Graphics
    /// </summary>
    public class PNG : IPNG
    {
        private PNGIHDR ihdr;
        private PNGsRGB sRGB;
        private PNGgAMA gAMA;
        private PNGpHYs pHYs;
        private PNGIDAT idat;

        public PNG()
        {
            ihdr = new PNGIHDR();
            sRGB = new PNGsRGB();
            gAMA = new PNGgAMA();
            pHYs = new PNGpHYs();
            idat = new PNGIDAT();
        }

        public bool ReadFromFile(string file)
        {
            byte[] data = null;

            int length = 0;

            using (System.IO.StreamReader reader = new System.IO.StreamReader(file))
            {
                length = (int)reader.BaseStream.Length;

                data = new byte[length];

                reader.BaseStream.Read(data, 0, length);
            }

            // Fewer than eight bytes cannot hold the signature.
            if (data == null || length < 8)
            {
                return false;
            }

            if (data[0] != 137) return false;
            if (data[1] != 80) return false;
            if (data[2] != 78) return false;
            if (data[3] != 71) return false;

            if (data[4] != 13) return false;
            if (data[5] != 10) return false;
            if (data[6] != 26) return false;
            if (data[7] != 10) return false;

            int position = 8;

            // Each record is 4 length bytes, 4 type bytes, nBytes of data and a 4-byte CRC.
            while (position < length)
            {
                // first 4 bytes => Number of bytes

                if (position > length - 8)
                {
                    // Fewer than eight remaining bytes cannot hold a length and a type, so
                    // trailing bytes make the file invalid.
                    return false;
                }

                // Reads a big-endian length and moves position to the type bytes. A length above
                // int.MaxValue turns negative in the cast and is rejected by the bounds check
                // below.
                int nBytes = (int)Core.BytesHelper.GetUInt32MSB(ref position, data);

                // next 4 bytes are Type

                StringBuilder sb = new StringBuilder();
                // Type bytes are taken one per char, so the match against the names below is exact
                // and case-sensitive.
                sb.Append((char)data[position++]);
                sb.Append((char)data[position++]);
                sb.Append((char)data[position++]);
                sb.Append((char)data[position++]);

                string type = sb.ToString();

                // chunk data and CRC must lie within the file
                if (nBytes < 0 || nBytes > length - position - 4)
                {
                    // For example, with 100 bytes in the file and position at 20, any nBytes above
                    // 76 fails, because the data plus the CRC would run past the end.
                    return false;
                }

                // Logs each chunk's type and length to debug output only.
                System.Diagnostics.Debug.WriteLine("{0} - {1}", type, nBytes);

                switch (type)
                {
                    case "IHDR":
                        {
                            if (!ihdr.ReadFrom(data, ref position, nBytes)) return false;
                        }
                        break;
                    case "sRGB":
                        {
                            if (!sRGB.ReadFrom(data, ref position, nBytes)) return false;
                        }
                        break;
                    case "gAMA":
                        {
                            if (!gAMA.ReadFrom(data, ref position, nBytes)) return false;
                        }
                        break;
                    case "pHYs":
                        {
                            if (!pHYs.ReadFrom(data, ref position, nBytes)) return false;
                        }
                        break;
                    case "IDAT":
                        {
                            if (!idat.ReadFrom(data, ref position, nBytes)) return false;
                        }
                        break;
                    default:
                        {
                            // Unknown chunks are skipped without checking their CRC.
                            position += nBytes;
                        }
                        break;
                }

                // move onto next record
                position += 4;
            }

            // Success only requires the records to fill the file exactly; no particular chunk has
            // to appear.
            return true;
        }

        /// <summary>
        /// Returns the header object even when no IHDR was read, in which case it still holds the
        /// zeros from its constructor.
        /// </summary>
        public IPNGIHDR IHDR
        {
            get
            {
                return ihdr;
            }
        }
    }
}
