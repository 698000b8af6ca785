/*
 * Holds four coefficients, A to D, of a focus V-curve with an IsValid flag, and supports simple
 * updating.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFocusVCurveParams : ISimpleUpdatable
	{
		double A { get; }
		double B { get; }
		double C { get; }
		double D { get; }
		bool IsValid { get; }
	}
}
