/*
 * Shared contract for parsing and writing one PNG chunk in a buffer.
 */
namespace Ixsalin.Image
{
    public interface IPNGChunk
    {
        bool ReadFrom(byte[] data, ref int position, int length);
        void WriteTo(byte[] data, ref int position);
        int NmrDataBytes { get; }
    }
}
