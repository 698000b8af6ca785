/*
 * Image viewer state and controls, built on the inherited viewer settings. It covers the
 * pre-filter input and bitmap, camera size and position, subframe, mouse pixel readout, viewer
 * buttons, custom clicks and drag offsets.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageViewer : IImageViewerSettings
	{
		ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get; }
		ISmartHandler<IIxsalinBitmap> Bitmap { get; }
		ISmartHandler<int> CameraWidth { get; }
		ISmartHandler<int> CameraHeight { get; }
		ISubframe Subframe { get; }
		ISetableSmartHandler<bool> ReportMouseImageValue { get; }
		ISetableSmartHandler<int> MouseImageX { get; }
		ISetableSmartHandler<int> MouseImageY { get; }
		ISetableSmartHandler<float> MouseImageValue { get; }

		IImageViewerButton Resize { get; }
		IImageViewerButton FullScreen { get; }
		IImageViewerButton UnFullScreen { get; }
		IImageViewerButton PopOut { get; }
		ISmartFunction<CustomClickPoint> CustomClick { get; }

		/// <summary>
		/// Receives a rectangle as x, y, width and height together with the mouse action that
		/// produced it.
		/// </summary>
		void OnRectangle(
			ImageViewerMouseAction action,
			int x, int y, int w, int h);
		
		void OnCustomClick(int x, int y);
		ISmartHandler<int> CameraX { get; }
		ISmartHandler<int> CameraY { get; }
		/// <summary>
		/// Sets camera position and size in one call. CameraX, CameraY, CameraWidth and
		/// CameraHeight are read-only in this interface, so this is its only way to change them.
		/// </summary>
		void UpdateCameraDimensions(
			int x, 
			int y, 
			int width, 
			int height);

		ISmartHandler<int> DragOffsetX { get; }
		ISmartHandler<int> DragOffsetY { get; }
	}
}
