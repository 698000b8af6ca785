/*
 * Builds the main view model for the app: it takes the main and guide imagers from the equipment
 * manager and creates the child view models for display, guiding, filter wheels, subframes,
 * sequencing, saving and the camera window. Several children are passed to later constructors, so
 * the creation order in the constructor matters. It also turns camera state into two display
 * values, ExposurePercent and DownloadPercent, which are refreshed on camera events and on a
 * repeating cycle. It also exposes the left and right mouse button modes for the image control.
 */
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
	#region DuskAppVM
	// vm for the dusk app
	public class DuskAppVM : StandardAppVM
	{
		#region Ctor
		public DuskAppVM(ITimingHelper timing, IDuskApp app, FullScreenControl fullScreenControl)
			: base(timing, app)
		{
			this.app = app;
			DebugReporter.WriteMessage("Start of Dusk app vm ctor.");

			IImager imager = this.app.EquipmentManager.MainImager;
			IImager guideImager = this.app.EquipmentManager.GuideImager;

			this.Camera = imager.Camera;

			// Both subframe VMs are created first because GuideVM and CameraWindowVM take them as
			// arguments; if they were built later, those constructors would get null.
			this.MainSubFrameVM = new SubframeVM(imager.Camera.Subframe);
			this.GuideSubFrameVM = new SubframeVM(guideImager.Camera.Subframe);

			this.mainImageFilter = imager.ImageFilter;

			this.AboutWindowVM = new AboutWindowVM(this.app);
			this.AdvancedWindowVM = new AdvancedWindowVM(app.AdvancedSettings);

			// The guide display window must exist before GuideVM and CameraWindowVM, which both
			// take it. It shares app.GuideHistSettings with GuideVM.
			this.GuideDisplayWindowVM = new DisplayWindowVM(
					"Guide Display", 
					guideImager,
					guideImager.ImageSettings,
					guideImager.ImageFilter,
					app.GuideHistSettings,
					app.ButtonImageManager,
					"Guide Display");
			this.GuideVM = new GuideVM(
				guideImager,
				this.app.GuideImageHistogramControl,
				app.GuideHistSettings, 
				this.GuideSubFrameVM,
				this.GuideDisplayWindowVM);
			// The filter wheel VMs get no device manager (null). They must exist before
			// CameraWindowVM is built.
			this.MainFWVM = new FWVM(imager.FilterWheel, null);
			this.GuideFWVM = new FWVM(guideImager.FilterWheel, null);

			this.ImageHistogram = imager.ImageHistogram;
			// The main histogram draws its axes as the histogram settings say.
			this.AddListen(app.HistSettings.XAxisType, () => this.ImageHistogram.XAxisType.Value = app.HistSettings.XAxisType.Value, true);
			this.AddListen(app.HistSettings.YAxisType, () => this.ImageHistogram.YAxisType.Value = app.HistSettings.YAxisType.Value, true);

			// the guide display window, standard display window
			this.DisplayWindowVM = new DisplayWindowVM(
				string.Empty,
				imager,
				imager.ImageSettings,
				this.mainImageFilter,
				this.app.HistSettings,
				this.app.ButtonImageManager,
				"Display");
			this.SaveWindowVM = new SaveWindowVM(app.ImageSaver);
			this.SequencerTabVM = new SequencerTabVM(imager.SequenceManager, imager.Sequencer);
			// Built last among the windows because it needs the guide VM, the guide display
			// window, both filter wheel VMs, both subframe VMs and the sequencer tab.
			this.CameraWindowVM = new CameraWindowVM(
				timing,
				app,
				this.GuideVM,
				this.GuideDisplayWindowVM,
				this.MainFWVM,
				this.GuideFWVM,
				this.MainSubFrameVM,
				this.GuideSubFrameVM,
				this.SequencerTabVM
				);

			this.HiddenSettingsVM = new DuskHiddenSettingsVM(app.HiddenSettings);
			this.ImageHistogramViewerControl = app.ImageHistogramControl;
			this.ImageHistogramViewerControlVM = this.AddChild<ImageHistogramViewerControlVM>(
				new ImageHistogramViewerControlVM(this.ImageHistogramViewerControl));

			// Left button starts in drag mode and right button in zoom mode. Each handler is
			// created under the name of its property, taken from the lambda expression.
			this.lmbMode = this.CreateSmartHandler<ImageControlMouseMode>(ImageControlMouseMode.DragImage, Tools.GetPropertyName((() => this.LMBMode)));
			this.rmbMode = this.CreateSmartHandler<ImageControlMouseMode>(ImageControlMouseMode.ZoomInOut, Tools.GetPropertyName((() => this.RMBMode)));

            this.fullScreenControl = fullScreenControl;

            // ShowPixelValue has no field of its own: its getter reads the display window's flag.
            // This link ties the property to that flag.
            this.AddFireChange(this.DisplayWindowVM.ShowPixelValue, () => this.ShowPixelValue);
			// Exposure info is refreshed when the exposure end time changes and when the camera
			// status changes.
			this.AddListen(this.Camera.ExposureEndTime, this.UpdateExposureInfo);
			this.exposurePercent = 0;
			this.AddListen(this.Camera.Status, this.UpdateExposureInfo);
			// Events only come on status or end time changes, but the exposure percentage grows
			// while an image is being taken. The repeating Cycle keeps it moving between events.
			this.AddRepeat(this.Cycle, "DuskVM-Cycle");

			DebugReporter.WriteMessage("End of Dusk app vm ctor.");
		}

		private void Cycle()
		{
			this.UpdateExposureInfo();
		}

		// change in percentage of exposure completed
		private void UpdateExposureInfo()
		{
			// Each case writes only the values it owns. While taking an image the download text is
			// left unchanged, and while downloading the exposure percent keeps its last value.
			// WaitingToStartExposure and any other status leave both values unchanged.
			switch (this.Camera.Status.Value)
			{
				case CameraStatus.Standby:
				// Standby and not connected show zero percent with "Standby" in place of download
				// text.
				case CameraStatus.NotConnected:
					// UpdateStruct and UpdateString take the backing field by ref, the new value
					// and the property's name taken from the expression.
					this.UpdateStruct(ref this.exposurePercent, 0, Tools.GetPropertyName<DuskAppVM>(a => a.ExposurePercent));
					this.UpdateString(ref this.downloadPercent, "Standby", Tools.GetPropertyName<DuskAppVM>(a => a.DownloadPercent));
					break;
				case CameraStatus.TakingImage:
					this.UpdateStruct(ref this.exposurePercent, this.Camera.ExposurePercent(), Tools.GetPropertyName<DuskAppVM>(a => a.ExposurePercent));
					break;
				case CameraStatus.DownloadingImage:
					// A download value of 42 gives "Downloading 42%". Zero or a negative value
					// gives plain "Downloading".
					int percent = this.Camera.DownloadPercent.Value;
					this.UpdateString(
						ref this.downloadPercent, 
						(percent > 0) ? string.Format("Downloading {0}%", percent) : "Downloading", 
						Tools.GetPropertyName<DuskAppVM>(a => a.DownloadPercent));
					break;
				case CameraStatus.WaitingToStartExposure:
				default:
					break;
			}
		}

		private void UpdateDownloadInfo()
		{
			if (this.Camera.Status.Value == CameraStatus.DownloadingImage)
			{
				int percent = this.Camera.DownloadPercent.Value;
				UpdateString(ref this.downloadPercent, (percent > 0) ? string.Format("Downloading {0}%", percent) : "Downloading", Tools.GetPropertyName<DuskAppVM>(a => a.DownloadPercent));
			}
			else
			{
				UpdateString(ref this.downloadPercent, string.Empty, Tools.GetPropertyName<DuskAppVM>(a => a.DownloadPercent));
			}
		}
		#endregion

		#region Properties
		#region LMBMode
		/// <summary>
		/// The getter returns the SmartHandler field as an ImageControlMouseMode, so it depends on
		/// an implicit conversion from the handler to its value.
		/// </summary>
		public ImageControlMouseMode LMBMode
		{
			get
			{
				return this.lmbMode;
			}
		}
		#endregion
		#region RMBMode
		public ImageControlMouseMode RMBMode
		{
			get
			{
				return this.rmbMode;
			}
		}
		#endregion

		#region MainImageFilter
		public IImageFilter MainImageFilter
		{
			get { return this.mainImageFilter; }
		}
		#endregion

		#region MainImageControlSettings
		public IImageControlSettings MainImageControlSettings
		{
			// Read through the app on every call instead of being cached, so it always follows the
			// current main imager.
			get { return this.app.EquipmentManager.MainImager.ImageControlSettings; }
		}
		#endregion

		/// <summary>
		/// Gets the full screen control.
		/// </summary>
		/// <value>The full screen control.</value>
		public IFullScreenControl FullScreenControl
		{
			get { return fullScreenControl; }
		}

		#region Camera
		public ICamera2 Camera { get; private set;}
		#endregion
		#region CameraWindowVM
		public CameraWindowVM CameraWindowVM { get; private set;}
		#endregion
		#region AboutWindowVM
		public AboutWindowVM AboutWindowVM { get; private set; }
		#endregion
		#region AdvancedWindowVM
		public AdvancedWindowVM AdvancedWindowVM { get; private set; }
		#endregion

		#region DisplayWindowVM
		public DisplayWindowVM DisplayWindowVM { get; private set; }
		#endregion
		#region GuideDisplayWindowVM
		public DisplayWindowVM GuideDisplayWindowVM { get; private set; }
		#endregion
		#region GuideVM
		public GuideVM GuideVM { get; private set; } 
		#endregion
		#region SaveWindowVM
		public SaveWindowVM SaveWindowVM { get; private set; }
		#endregion
		#region SequencerTabVM
		public SequencerTabVM SequencerTabVM { get; private set; } 
		#endregion

		#region MainFWVM
		public FWVM MainFWVM { get; private set; }
		#endregion
		#region GuideFWVM
		public FWVM GuideFWVM { get; private set; }
		#endregion

		#region HiddenSettingsVM
		public DuskHiddenSettingsVM HiddenSettingsVM { get; private set; }
		#endregion

		#region ExposurePercent
		public double ExposurePercent
		{
			get { return this.exposurePercent;  }
			private set 
			{ 
				this.exposurePercent = value; 
			}
		}
		#endregion
		#region DownloadPercent
		/// <summary>
		/// Null until the first update that writes it, which is a Standby, NotConnected or
		/// DownloadingImage status.
		/// </summary>
		public string DownloadPercent 
		{
			get { return this.downloadPercent;  } 
			private set { this.downloadPercent = value; }
		}
		#endregion
		#region ShowPixelValue
		public bool ShowPixelValue
		{
			get
			{
				// Throws if read before DisplayWindowVM is assigned in the constructor.
				return this.DisplayWindowVM.ShowPixelValue.Value;
			}
		}
		#endregion
		#region ImageHistogram
		public IImageHistogram ImageHistogram { get; private set; } 
		#endregion
		#region ImageHistogramViewerControlVM
		public ImageHistogramViewerControlVM ImageHistogramViewerControlVM { get; private set; }
		#endregion
		#region ImageHistogramViewerControl
		public IImageHistogramViewerControl ImageHistogramViewerControl { get; private set; }
		#endregion
		#region MainSubFrameVM
		public SubframeVM MainSubFrameVM {get; private set;}
		#endregion
		#region GuideSubFrameVM
		public SubframeVM GuideSubFrameVM {get; private set;}
		#endregion
		#endregion
		#region Variables
		private IDuskApp app = null;
		private SmartHandler<ImageControlMouseMode> lmbMode;
		private SmartHandler<ImageControlMouseMode> rmbMode;
		private FullScreenControl fullScreenControl;

		// for update
		private IImageFilter mainImageFilter = null;

		private double exposurePercent = 0;
		private string downloadPercent = null;

		#endregion
	}
	#endregion // DuskAppVM
}
