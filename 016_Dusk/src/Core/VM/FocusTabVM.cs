/*
 * Collects the focuser, auto focuser and subframe settings for the focus tab and exposes auto
 * focus readings as display properties. Each property reads its value from the model when it is
 * read. The constructor links each model value to the property that shows it, so a change in the
 * model is reported as a property change.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
	#region FocusTabVM
	/// <summary>
	/// VM for the focus tab
	/// </summary>
	public class FocusTabVM : VMBaseCore
	{
		#region Ctor
		public FocusTabVM(IImager imager, Model.IAdvancedSettings advancedSettings)
			: base()
		{
			this.imager = imager;
			this.advancedSettings = advancedSettings;
			IFocuser focuser = imager.Focuser;
			this.Focuser = new FocuserVM(focuser);
			this.AutoFocuserSettings = new AutoFocuserVM(imager.AutoFocuser);
			this.Subframe = new SubframeVM(imager.Camera.Subframe);
			this.AutoFocuser = imager.AutoFocuser;

			// a couple of settings have longer titles so give them comon size
			this.Focuser.Settings.TitleSharedColumnSize = "FocusTabVMTitleSize";
			this.AutoFocuserSettings.Settings.TitleSharedColumnSize = "FocusTabVMTitleSize";
			this.Subframe.Settings.TitleSharedColumnSize = "FocusTabVMTitleSize";
			// make value column the same size
			this.Focuser.Settings.ValueSharedColumnSize = "FocusTabVMValueSize";
			this.AutoFocuserSettings.Settings.ValueSharedColumnSize = "FocusTabVMValueSize";
			this.Subframe.Settings.ValueSharedColumnSize = "FocusTabVMValueSize";

			// These are the auto focuser's own toggle objects, so starting or stopping here acts
			// on the auto focuser directly.
			this.TakeImage = this.AutoFocuser.TakeFullImageStartStop;
			this.StartStopAutoFocus = this.AutoFocuser.AutoFocusStartStop;

			// Each source is linked to the property that reads it.
			this.AddFireChange(this.imager.Camera.Connection.IsConnected, () => this.HasCamera);
			this.AddFireChange(this.AutoFocuser.HFR, () => this.HFR);
			this.AddFireChange(this.advancedSettings.ShowHFR, () => this.ShowHFR);
			this.AddFireChange(this.AutoFocuser.AutoFocusProgress.IsRunning, () => this.ShowProgress);
			this.AddFireChange(this.AutoFocuser.AutoFocusProgress.ProgressPercent, () => this.Progress);
			// A change of focus type updates two properties at once, ShowGraph and ShowFWHM.
			this.AddFireChange(this.AutoFocuser.AutoFocusType, () => this.ShowGraph, () => this.ShowFWHM);
			this.AddFireChange(this.AutoFocuser.ManualFocusFWHM, () => this.ManualFWHM);

		}
		#endregion

		#region Properties
		public bool HasCamera
		{
			get 
			{ 
				return this.imager.Camera.Connection.IsConnected.Value; 
			}
		}

		#region Focuser
		public FocuserVM Focuser { get; private set; }
		#endregion
		#region AutoFocuser
		public AutoFocuserVM AutoFocuserSettings { get; private set; }
		#endregion
		#region Subframe
		public SubframeVM Subframe { get; private set; }
		#endregion
		#region IAutoFocuser
		public IAutoFocuser AutoFocuser { get; private set; }
		#endregion

		#region TakeImage
		public ISmartToggle TakeImage { get; private set; }
		#endregion
		#region StartStopAutoFocus
		public ISmartToggle StartStopAutoFocus { get; private set; }
		#endregion
		#region HFR
		public string HFR
		{
			get
			{
				// Formatted to two decimals, so 1.456 shows as "1.46".
				return string.Format("{0:f2}", this.AutoFocuser.HFR.Value);
			}
		}
		#endregion
		#region ShowHFR
		public bool ShowHFR
		{
			get
			{
				return this.advancedSettings.ShowHFR.Value;
			}
		} 
		#endregion
		#region ShowProgress
		public bool ShowProgress
		{
			get
			{
				return this.AutoFocuser.AutoFocusProgress.IsRunning.Value;
			}
		}
		#endregion
		#region Progress
		public int Progress
		{
			get
			{
				double val = this.AutoFocuser.AutoFocusProgress.ProgressPercent.Value;
				// The percentage is turned into an int for display.
				return Equation.ClosestInt(val);
			}
		}
		// is autofocustype graph
		public bool ShowGraph
		{
			get
			{
				// ShowGraph and ShowFWHM check different AutoFocusType values, so at most one of
				// them is true.
				return this.AutoFocuser.AutoFocusType.Value == AutoFocusType.Auto;
			}
		}
		// is autofocustype fwhm
		public bool ShowFWHM
		{
			get
			{
				return this.AutoFocuser.AutoFocusType.Value == AutoFocusType.Manual;
			}
		}
		public string ManualFWHM
		{
			get
			{ 
				return string.Format("{0:f2}", this.AutoFocuser.ManualFocusFWHM.Value);
			}
		}
		#endregion

		#region Variables
		private IImager imager = null;
		private Model.IAdvancedSettings advancedSettings = null;

		#endregion
		#endregion
	}
	#endregion // FocusTabVM
}
