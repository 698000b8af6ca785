using System;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Dusk.Core.Model;
using Ixsalin.Image.Control;

namespace Dusk.Core.VM
{
	#region DisplayWindowVM
	// this is a simple vm option for a window that holds the display settings, histogram
	public class DisplayWindowVM : IxsalinWindowVMBase, SettingsVM
	{
		#region Ctor
		/// <summary>
		/// Builds one display window over a single imager's settings, so the guide and main
		/// displays each get their own instance and share no state.
		/// </summary>
		public DisplayWindowVM(
			string name,
			IImager imager,
			IImageSettings imageSettings,
			IImageFilter imageFilter, 
			IHistogramSettings histSettings,
			IButtonImageManager imageManager,
			string title
			)
			:  base(name)
		{
			imageControlSettings = imager.ImageControlSettings;

            this.ImageSettings = new SettingsEditor(imageSettings, true);
			this.HistSettings = new SettingsEditor(histSettings, true);
			this.Title = title;
			this.ButtonImageManager = imageManager;
            // NmrSD and BoundToRange only apply while auto range is on and uses the MeanSD
            // calculator, so both rows share this one check.
            Func<bool> bFunc = () =>
                {
                    return
                    imageSettings.AutoRange.Value &&
                    imageSettings.AutoRangeType.Value == AutoRangeCalculatorType.MeanSD;
                };

			// settings editor
			this.SettingsEditor = new SettingsEditor(imageControlSettings, true);
			// Every bool setting in the control settings is shown only while sub frame mode is on.
			this.SettingsEditor.SetVisibilityFunction<ISetableSmartHandler<bool>>(() => imageControlSettings.SubFrameMode);
            this.ImageSettings.SetVisibilityFunction("NmrSD", bFunc);
            this.ImageSettings.SetVisibilityFunction("BoundToRange", bFunc);
			// show the sat and bri if we have colour
			this.hasColour = new SmartHandler<bool>(false);
			// The colour only rows follow the last pre filtered image; until one arrives hasColour
			// stays false and they stay hidden.
			this.AddListen(imageFilter.PreFilterImage, OnPreFilterImage);
            this.ImageSettings.SetVisibilityFunction("Saturation", this.hasColour);
            this.ImageSettings.SetVisibilityFunction("Brightness", this.hasColour);
            this.ImageSettings.SetVisibilityFunction("ColourBalType", this.hasColour);

			this.showPixelValue = new SmartHandler<bool>(false);
		}
		#endregion

		#region Event Handling
		private void OnPreFilterImage(IPreFilteredImage image)
		{
			// A null image or a null inner image counts as no colour, which hides the saturation,
			// brightness and colour balance rows.
			this.hasColour.Value = (null != image) &&
				(null != image.Image) &&
				image.Image.Type == ImageType.Colour;
		}
		#endregion

		#region Shutdown
		// comp to shutdown
		public new void Shutdown()
		{
			// HistSettings is shut down here too, so it detaches when the window closes.
			base.Shutdown();
			this.SettingsEditor.Shutdown();
			this.ImageSettings.Shutdown();
			this.HistSettings.Shutdown();
		}
		#endregion

		#region Properties
		#region HistSettings
		public SettingsEditor HistSettings { get; private set; }
		#endregion

		#region ImageSettings
		public SettingsEditor ImageSettings { get; private set; }
		#endregion

		#region SettingsEditor
		public SettingsEditor SettingsEditor { get; private set; }
		#endregion

		#region ShowPixelValue
		public ISmartHandler<bool> ShowPixelValue
		{
			get { return this.showPixelValue; }
		}
		#endregion

		#region Title
		public string Title { get; private set; }
		#endregion

		#region PixelValue
		/// <summary>
		/// The setter sets the flag to the value it is given.
		/// </summary>
		public bool PixelValue
		{
			get 
			{ 
				return this.showPixelValue.Value; 
			}
			set 
			{
                this.showPixelValue.Value = value;
			}
		}
		#endregion

		#region ButtonImageManager
		public IButtonImageManager ButtonImageManager { get; private set; }

		#endregion

		#region LAI
		/// <summary>
		/// Gets the LAI.
		/// </summary>
		/// <value>The LAI.</value>
		public ButtonType LAI
		{
			get { return ButtonType.LeftArrowUp;	}
		}
		#endregion

		#region RAI
		/// <summary>
		/// Gets the RAI.
		/// </summary>
		/// <value>The RAI.</value>
		public ButtonType RAI
		{
			get { return ButtonType.RightArrowUp; }
		}
		#endregion
		#endregion

		#region Variables
		private ISetableSmartHandler<bool> showPixelValue = null;
		private ISetableSmartHandler<bool> hasColour = null;
		// setting
            private IImageControlSettings imageControlSettings = null;
         
		#endregion
	}
	#endregion // DisplayWindowVM
}
