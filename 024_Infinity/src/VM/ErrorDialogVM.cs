/*
 * Backs one modal dialog that serves both YouTube broadcast errors and the long exposure warning.
 * Each source writes Title and Description and opens the dialog, so the latest message replaces
 * any earlier one, and the OK command closes it. The YouTube error event is subscribed in the
 * constructor and removed in DoShutdown.
 */
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.WPF;
using Infinity.Model;

namespace Infinity.VM {
	public class ErrorDialogVM : VMBase {

		#region Variables
		private bool isOpen = false;
		private string title = null;
		private string description = null;
		private IInfinityApp app = null;

		private SimpleCommand onOK = null;
		#endregion

		#region Constructor
		public ErrorDialogVM(IInfinityApp app) : base(null) {
			this.app = app;

			this.onOK = new SimpleCommand(
				() => {
					this.IsOpen = false;
				}, true);

			this.app.BroadcastManager.YouTube.Error += this.ShowYouTubeError;
			this.AddListen(this.app.Settings.Settings.AdvancedSettings.LongExposure, this.OnAdvancedSettingsLongExposureChanged);
			// Runs once at construction, so a long exposure setting that is already on opens the
			// warning at startup.
			this.OnAdvancedSettingsLongExposureChanged();
		}
		#endregion

		#region Overrides
		protected override void DoShutdown() {
			this.app.BroadcastManager.YouTube.Error -= this.ShowYouTubeError;
		}
		#endregion

		#region Methods

		private void ShowYouTubeError(IError error) {
			this.UpdateString(ref this.title, error.Title, "Title");
			this.UpdateString(ref this.description, error.Description, "Description");
			this.IsOpen = true;
		}

		private void OnAdvancedSettingsLongExposureChanged() {
			// Only switching the setting on shows the warning. Switching it off leaves the dialog
			// as it is.
			if(!this.app.Settings.Settings.AdvancedSettings.LongExposure.Value) {
				return;
			}

			this.UpdateString(ref this.title, "Long Exposure Warning", "Title");
			this.UpdateString(ref this.description, "The quality of the image may degrade with longer exposures. We recommend exposure times of less than 2 mins (120 seconds)", "Description");

			this.IsOpen = true;
		}
		#endregion

		#region Properties

		public bool IsOpen {
			get {
				return this.isOpen;
			}
			set {
				this.UpdateStruct(ref this.isOpen, value, "IsOpen");
			}
		}

		public string Title {
			get {
				return this.title;
			}
		}

		public string Description {
			get {
				return this.description;
			}
		}

		public ICommand OnOK {
			get {
				return this.onOK;
			}
		}
		#endregion
	}
}
