/*
 * Gives read access to the header chunk of a parsed PNG image.
 */
namespace Ixsalin.Image
{
    public interface IPNG
    {
        IPNGIHDR IHDR { get; }
    }
}
