/*
 * One focus V-curve sample: a focuser position paired with a value.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFocusVCurveInfo
	{
		double FocusPosition { get; }
		double Value { get; }
	}
}
