/*
 * Exposes the current image, an FWHM monitor, processor settings and ResetFWHM. The settings hold
 * a single AddQToFWHM switch.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageProcessor
	{
		IFWHMMonitor FWHMMonitor { get; }		
		ISmartHandler<IImage> Image { get; }
		IImageProcessorSettings Settings { get; }

		void ResetFWHM();
	}
	public interface IImageProcessorSettings
	{
		ISetableSmartHandler<bool> AddQToFWHM { get; }
	}
}
