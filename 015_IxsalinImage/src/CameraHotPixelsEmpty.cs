/*
 * Empty ICameraHotPixels implementation with no state or behaviour of its own.
 */
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class CameraHotPixelsEmpty : ICameraHotPixels {
		public CameraHotPixelsEmpty () {
		}
	}
}
