/*
 * Supplies an image view with the app's image filter, image control settings, image quality and
 * full screen control. ImageContainerPopOutVM wraps its own new ImageContainerVM built from the
 * same app and full screen control, so a popped-out view reads the same shared objects.
 * ImageQuality changes are forwarded so bindings refresh.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Ixsalin.WPF.Controls;
using Infinity.Model;

namespace Infinity.VM
{
	public class ImageContainerPopOutVM : VMBase
	{
		#region Variables
		private ImageContainerVM imageContainerVM = null;
		#endregion

		#region Constructor

		public ImageContainerPopOutVM(IInfinityApp app, IFullScreenControl fullScreenControl)
			: base(null)
		{
			this.imageContainerVM = new ImageContainerVM(app, fullScreenControl);
		}
		#endregion

		#region Properties

		public ImageContainerVM ImageContainer
		{
			get
			{
				return this.imageContainerVM;
			}
		}
		#endregion
	}

	public class ImageContainerVM : VMBase
	{
		#region Variables
		private IInfinityApp infinityApp = null;
		private IInfinitySettings settings = null;
		private IFullScreenControl fullScreenControl = null;
		#endregion

		#region Constructor

		public ImageContainerVM(IInfinityApp app, IFullScreenControl fullScreenControl)
			: base(null)
		{
			this.infinityApp = app;
			this.fullScreenControl = fullScreenControl;
			// The settings object is cached here and read by ImageQuality, whereas
			// ImageControlSettings goes through the app on every read.
			this.settings = this.infinityApp.Settings.Settings;
			this.AddFireChange(this.settings.AdvancedSettings.ImageQuality, () => this.ImageQuality);
		}
		#endregion

		#region Properties

		public IImageFilter ImageFilter
		{
			get
			{
				return this.infinityApp.ImageFilter;
			}
		}

		public IImageControlSettings ImageControlSettings
		{
			get
			{
				return this.infinityApp.Settings.Settings.ImageControlSettings;
			}
		}

		public ImageQualityType ImageQuality
		{
			get { return this.settings.AdvancedSettings.ImageQuality.Value; }
		}

		public IFullScreenControl FullScreenControl
		{
			get { return this.fullScreenControl; }
		}

		/// <summary>
		/// Pixel values are never shown from this container.
		/// </summary>
		public bool ShowPixelValue
		{
			get { return false; }
		}

		#endregion
	}
}
