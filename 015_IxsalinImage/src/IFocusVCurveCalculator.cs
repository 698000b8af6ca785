/*
 * Exposes its computed focus V-curve parameters as Result.
 */
namespace Ixsalin.Image
{
	public interface IFocusVCurveCalculator
	{
		IFocusVCurveParams Result { get; }
	}
}
