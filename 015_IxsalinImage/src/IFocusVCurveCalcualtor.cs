namespace Ixsalin.Image
{
	public interface IFocusVCurveCalcualtor
	{
		IFocusVCurveParams Result { get; }
	}
}
