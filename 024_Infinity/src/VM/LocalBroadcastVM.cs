/*
 * Wraps a local broadcaster for a settings panel with start and stop recording commands. A
 * settings editor exposes the broadcaster's settings with Status hidden. Its FileName and Folder
 * fields are enabled only while the broadcaster is Idle. Each status change updates Status, raises
 * its change and fires StatusUpdated for outside listeners.
 */
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.WPF;
using Ixsalin.Broadcasting;
using Ixsalin.Core.Control;

namespace Infinity.VM {
	public class LocalBroadcastVM : VMBaseCore {

		private ILocalBroadcaster broadcaster = null;

		public LocalBroadcastVM(ILocalBroadcaster broadcaster) : base(null) {
			this.broadcaster = broadcaster;

			this.Settings = new SettingsEditor(broadcaster, true);
			this.Settings.SetVisibilityFunction("Status", false);
			this.Status = broadcaster.Status.Value;

			// Local flag that is true only while Idle. The status listener keeps it current, and
			// the editor reads it to lock the path fields in any non-Idle state.
			var canChangePath = new SmartHandler<bool>(broadcaster.Status.Value == LocalBroadcastStatus.Idle);

			this.AddListen<LocalBroadcastStatus>(broadcaster.Status, (LocalBroadcastStatus status) => {
					canChangePath.Value = status == LocalBroadcastStatus.Idle;
					this.Status = status;
					this.FireChange("Status");
					this.FireStatusUpdated();
			});

			this.Settings.SetEnabledFunction("FileName", canChangePath);
			this.Settings.SetEnabledFunction("Folder", canChangePath);

			// Both commands stay executable whatever the status.
			this.startRecording = new SimpleCommand(this.OnStartRecording, true);
			this.stopRecording = new SimpleCommand(this.OnStopRecording, true);
		}

		public void OnStartRecording() {
			this.broadcaster.StartRecording();
		}

		public void OnStopRecording() {
			this.broadcaster.StopRecording();
		}

		public LocalBroadcastStatus Status {get; private set;}

		private ICommand startRecording = null;
		public ICommand StartRecording {get {
			return this.startRecording;
		}}

		private ICommand stopRecording = null;
		public ICommand StopRecording {get {
			return this.stopRecording;
		}}

		public SettingsEditor Settings {get; private set;}

		public event SimpleHandler StatusUpdated;
		private void FireStatusUpdated() {
			Tools.FireHandler(this.StatusUpdated);
		}
	}
}
