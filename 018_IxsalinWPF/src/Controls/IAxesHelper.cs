/*
 * Converts between axis values and screen positions, either per axis or as a point.
 */
namespace Ixsalin.WPF.Controls
{
	public interface IAxesHelper
	{
		double GetScreenX(double xAxis);
		double GetScreenY(double yAxis);
		double GetAxisX(double xScreen);
		double GetAxisY(double yScreen);
		void GetScreenPoint(double xAxis, double yAxis, ref double xScreen, ref double yScreen);
	}
}
