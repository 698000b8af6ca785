/*
 * Bundles the pixel calculators: stats for double and for 16-bit pixels, a histogram over doubles,
 * and a pixel-to-byte converter.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelFunction
    {
        IPixelCalculationPerformer<IStats> CalcStats { get; }
        IPixelCalculationPerformer16<IStats> CalcStats16 { get; }
        IPixelCalculationPerformer<IHistogram> CalcHistogram { get; }
        IPixelToByteConverter PixelToByte { get; }
    }
}
