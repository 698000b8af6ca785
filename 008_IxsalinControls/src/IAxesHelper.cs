/*
 * Converts between axis values and screen positions, either per axis or as a point.
 */
using System.Windows;

namespace Ixsalin.Controls
{
	interface IAxesHelper
	{
		double GetScreenX(double xAxis);
		double GetScreenY(double yAxis);
		double GetAxisX(double xScreen);
		double GetAxisY(double yScreen);
		Point GetScreenPoint(double xAxis, double yAxis);
	}
}
