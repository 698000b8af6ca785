/*
 * Display settings for the image control: X and Y flips, quality, zoom value, crosshair mode and a
 * subframe mode switch.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageControlSettings
	{
		ISetableSmartHandler<bool> XFlip { get; }
		ISetableSmartHandler<bool> YFlip { get; }
		ISetableSmartHandler<ImageQualityType> Quality { get; }
		ISetableSmartHandler<double> ZoomValue { get; }
		ISetableSmartHandler<CrosshairMode> CrosshairMode { get; }
		ISetableSmartHandler<bool> SubFrameMode { get; }
	}
}
