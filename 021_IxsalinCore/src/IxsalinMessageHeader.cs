/*
 * Keeps a 13-byte header: byte 0 is '#', bytes 1-4 hold the class id, 5-8 the method id and 9-12
 * the body byte count, each written little-endian by SetInt. ClassID and MethodID are also kept as
 * properties, and those properties are what the extension comparisons read.
 */
namespace Ixsalin.Core
{
    public class IxsalinMessageHeader : IIxsalinMessageHeader
    {
        byte[] rawBytes;
        RawArray<byte> bytes;
        public IxsalinMessageHeader() : this(0, 0) { }

        public IxsalinMessageHeader(int classID, int methodID)
        {
            rawBytes = new byte[13];
            rawBytes[0] = (byte)'#';

            bytes = new RawArray<byte>(rawBytes);
            Set(classID, methodID, 0);
        }
        public IxsalinMessageHeader(IIxsalinMessageHeader header)
            : this(header.ClassID, header.MethodID)
        {
            // Overwrites all 13 bytes with the source's bytes, so the body byte count is copied as
            // well.
            for (int i = rawBytes.Length, j = 0; j < i; j++)
                rawBytes[j] = header.Bytes[j];
        }

        public void Set(int classID, int methodID, int nBytes = 0)
        {
            this.ClassID = classID;
            this.MethodID = methodID;
            SetInt(1, classID);
            SetInt(5, methodID);
            SetNmrBytes(nBytes);
        }

        public void SetNmrBytes(int value)
        {
            SetInt(9, value);
        }


        /// <summary>
        /// Example: the value 258 writes 02 01 00 00 at index to index+3; negative values keep
        /// their two's-complement bytes.
        /// </summary>
        private void SetInt(int index, int value)
        {
            rawBytes[index] = (byte)(value & 0xff);
            rawBytes[index + 1] = (byte)((value >> 8) & 0xff);
            rawBytes[index + 2] = (byte)((value >> 16) & 0xff);
            rawBytes[index + 3] = (byte)((value >> 24) & 0xff);
        }

        public int ClassID { get; private set; }
        public int MethodID { get; private set; }
        public IArray<byte> Bytes { get { return bytes; } }
    }
}
