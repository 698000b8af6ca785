/*
 * Reports how an image was binned: the binning mode and the horizontal and vertical bin factors.
 */
namespace Ixsalin.Image
{
    public interface IBinningInfo
    {
        BinningMode Mode { get; }
        int XBin { get; }
        int YBin { get; }
    }
}
