/*
 * Details of one possible hot pixel. IsValid and CorrectedValue are the only settable members, so
 * a later step can reject the pixel or store its replacement value.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IHotPixelInfo
	{
		bool IsValid { get; set; }
		double OriginalValue { get; }
		double CorrectedValue { get; set; }
		int X { get; }
		int Y { get; }
		bool IsDefinitelyHP { get; }
		double SigmaValue { get; }
		bool IsSidePixel { get; }
	}
}
