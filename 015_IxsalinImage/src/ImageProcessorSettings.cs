/*
 * Image processing settings held as details, with one flag, AddQToFWHM, registered under its
 * property name.
 */
namespace Ixsalin.Image
{
	using Ixsalin.Core;

	public class ImageProcessorSettings : BaseDetails, IImageProcessorSettings
	{
		public ImageProcessorSettings()
		{
			AddQToFWHM = AddDetail<bool>(Tools.GetPropertyName(() => AddQToFWHM));
		}

		public ISetableSmartHandler<bool> AddQToFWHM { get; private set; }
	}
}
