namespace Ixsalin.Image
{
    public class PNGChunkBase
    {
        protected PNGChunkBase()
        {
        }

        /// <summary>
        /// Cyclical Redundancy Check
        /// </summary>
        protected bool CheckCRC(byte[] data, int position, int length)
        {
            //  the CRC field (for full chunks, starting before the length
            // and ending right after the chunk data, but not in the CRC field)]

            if (data == null || position < 4 || length < 0 ||
                (long)position + length + 4 > data.Length)
            {
                return false;
            }

            uint crcResult = PNGCRCCalc.CalcCRC(data, position - 4, 4 + length);

            uint dataResult = Core.BytesHelper.GetUInt32MSB(position + length, data);

            return crcResult == dataResult;
        }
    }
}
