/*
 * Five values for one FWHM profile, running from Low through HalfLow, Middle and HalfHigh to High.
 */
namespace Ixsalin.Image
{
	public interface IFWHM
	{
		double Low { get; }
		double HalfLow { get; }
		double Middle { get; }
		double HalfHigh { get; }
		double High { get; }
	}
}
