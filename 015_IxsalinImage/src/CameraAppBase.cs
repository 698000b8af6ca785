/*
 * Base for camera applications that display images. It builds an image filter and, around it,
 * image settings, a histogram, a saver and a viewer of the active camera. Each raw image the
 * active camera generates becomes an image and is passed to the filter, which the other parts are
 * built on. The conversion uses the hot-pixel remover and debayer that subclasses set (none by
 * default) and three reusable colour-channel editors.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraAppBase : SimpleCameraApp, ICameraApp
	{
		#region protected fields
		protected ImageFilter		imageFilter;
		#endregion
		
		#region private fields

		private IHotPixelRemoverMono monoHotPixelRemover;
		private IDebayer3 debayer;
		private IPixelListEditor red, green, blue;

		#endregion
		
		#region constructors and startup, shutdown functions
		
		protected CameraAppBase
			(
				string appName,
				IxsalinApplicationType appType,
				ITimingHelper timing,
				IOSHelperImage osHelper,
				IArtemisDLL artemisDLL = null
			) : this(appName, appType, timing, osHelper, CameraFilters.AcceptAll, artemisDLL, false, null)
		{
		}

		protected CameraAppBase
			(
			string appName,
			IxsalinApplicationType appType, 
			ITimingHelper timing, 
			IOSHelperImage osHelper,
			ICameraFilter cameraFilter,
			IArtemisDLL artemisDLL = null,
			bool useDORVILIA = false,
			IFastModeStreamWriter fmsw = null
			) : base(appName, appType, timing, cameraFilter, artemisDLL, null, useDORVILIA, fmsw)
		{
			OSHelper = osHelper;
			
			imageFilter = AddChild<ImageFilter>(new ImageFilter(timing, osHelper, null, MemoryMappedFileFactory, BitmapType.WritableBitmap));
			
			ImageSettings = new ImageSettings(imageFilter.Filters);
			// Images start with automatic range stretching using the Medium calculator.
			ImageSettings.AutoRange.Value = true;
			ImageSettings.AutoRangeType.Value = AutoRangeCalculatorType.Medium;

			ImageHistogram = new ImageHistogram(imageFilter);
			ImageSaver = new ImageSaver(appName, DataDir, imageFilter, MemoryMappedFileFactory, ImageSaveType.JPEG, ImageSaveTypeFlags.JPEG, ImageSaverMode.AsOnScreen);
			ImageViewer = new ImageViewer(new ImageViewerCamera(ActiveCamera), imageFilter, true);
			
			// Null means generated images get no hot-pixel removal and no debayering until a
			// subclass calls the setters below.
			monoHotPixelRemover = null;
			debayer = null;
			
			// One editor per colour channel, kept for the life of the application and passed to
			// every CreateImage call in OnImageGenerated.
			red = PixelListEditor.GetPixelListEditor(MemoryMappedFileFactory, "CameraAppBase-Red");
			green = PixelListEditor.GetPixelListEditor(MemoryMappedFileFactory, "CameraAppBase-Green");
			blue = PixelListEditor.GetPixelListEditor(MemoryMappedFileFactory, "CameraAppBase-Blue");

			// Every image the active camera generates goes through OnImageGenerated.
			AddListen<IRawImage>(ActiveCamera.ImageGenerated, OnImageGenerated);
		}
		
		protected void UpdateImageFilter(IImage image)
		{
			imageFilter.Update(image);
		}
		
		protected virtual void OnImageGenerated(IRawImage image)
		{
			// The remover and debayer are read for each image, so a setter call takes effect from
			// the next generated image.
			imageFilter.Update(image.CreateImage(monoHotPixelRemover, debayer, red, green, blue));
		}
		
		protected virtual IImage CreateImage(IRawImage image)
		{
			// Builds the image with no hot-pixel remover and no debayer.
			return image.CreateImage(null, (IDebayer)null);
		}
		
		#endregion
		
		protected void SetImageSaverTypes(ImageSaveType ist, ImageSaverMode ism)
		{
			ImageSaver.FileType.Value = ist;
			ImageSaver.Mode.Value = ism;
		}

		protected void SetMonoHotPixelRemover(IHotPixelRemoverMono monoHotPixelRemover)
		{
			this.monoHotPixelRemover = monoHotPixelRemover;
		}
		protected void SetDebayer(IDebayer3 debayer)
		{
			this.debayer = debayer;
		}

		#region ImageApp Properties
		public IImageFilter ImageFilter
		{
			get { return imageFilter; }
		}
		
		public IImageSettings ImageSettings
		{
			get;
			private set;
		}

		public IImageHistogram ImageHistogram
		{
			get;
			private set;
		}

		public IImageSaver ImageSaver
		{
			get;
			private set;
		}

		public IImageViewer ImageViewer
		{
			get;
			private set;
		}
		
		public IOSHelperImage OSHelper
		{
			get;
			private set;
		}

		#endregion

	}
}
