/*
 * Drives the camera control panel by turning camera status, exposure progress, replay position and
 * recording state into bindable properties and commands. The constructor wires listeners on the
 * camera, replay and record handlers to Assert methods that recompute the matching fields. It then
 * calls those methods once, so the fields hold values before the first change, and registers Cycle
 * to repeat so exposure time and percent keep moving between status changes. The page mode is held
 * locally and changed only through SetMode, which also stops an exposure when the mode enters or
 * leaves the Finder/Video group.
 */
namespace Infinity.VM {
	using System;
	using System.Linq;
	using System.Windows.Input;
	using Ixsalin.Core;
	using Ixsalin.Image;
	using Ixsalin.WPF;
	using Ixsalin.WPF.Controls;
	using System.Windows.Controls;
	using Size = System.Windows.Size;
	using Point = System.Windows.Point;
	using System.IO;

	public class CameraControlVM  : VMBase {

		private ICamera2 camera = null;
		private IDemoCamReplayControl replayControl = null;
		private IRecordControl recordControl = null;
		private SmartHandler<MainPageMode> mode = null;
		private SmartHandler<bool> isVisible = null;

		public CameraControlVM(ITimingHelper timing, ICamera2 camera, IDemoCamReplayControl replayControl, IRecordControl recordControl) : base(timing) {
			this.camera = camera;
			this.replayControl = replayControl;
			this.recordControl = recordControl;
			this.isPlaying = false;
			this.stop = new SimpleCommand(
				this.DoStop, true
			);
			this.takeImage = new SimpleCommand(
				this.DoTakeImage, true
			);
			this.showReplay = false;
			this.replayText = string.Empty;
			// Step commands move the replay file position. The back and forward option lists add
			// Go To Start and Go To End jumps.
			this.ReplayForward = this.CreateCommand(replayControl.File.GoForward);
			this.ReplayBack = this.CreateCommand(replayControl.File.GoBack);
			this.replayForward10 = this.CreateCommand(replayControl.GoForward10);
			this.replayBack10 = this.CreateCommand(replayControl.GoBack10);

			this.record = new SimpleCommand(
				() => {
					// Toggles recording. The button style follows through the IsRecording
					// listener, which calls AssertRecordInfo.
					this.recordControl.IsRecording.Value = !this.recordControl.IsRecording.Value;
				}, true);

			this.recordOptionsList = new OptionsListVM();
			// Must exist before AssertRecordOptionList first runs at the end of the constructor,
			// because every list entry it builds hands out this command.
			this.editRecordDir = new SimpleCommand(this.recordControl.RecordDir.Edit, true);

			this.backButtonOptionsList = new OptionsListVM();
			this.backButtonOptionsList.AddItem("Go To Start", this.CreateCommand(replayControl.GoToStart));

			this.forwardButtonOptionsList = new OptionsListVM();
			this.forwardButtonOptionsList.AddItem("Go To End", this.CreateCommand(replayControl.GoToEnd));




			// Local page mode, starting at Finder. Visibility listens to it and to the camera
			// status.
			this.mode = new SmartHandler<MainPageMode>(MainPageMode.Finder);
			this.isVisible = new SmartHandler<bool>(false);

			this.AddListen(this.camera.Status, this.AssertIsVisible);
			this.AddListen(this.mode, this.AssertIsVisible);
			this.AddFireChange(this.isVisible, () => this.IsVisible);

			this.timeToGo = string.Empty;
			this.imagePercent = 0;
			this.AddListen(this.camera.ExposureEndTime, this.AssertInfo);

			this.AddListen(this.recordControl.IsRecording, this.AssertRecordInfo);
			this.AddListen(this.recordControl.RecordDir.Path, this.AssertRecordOptionList);

			this.AddListen(this.camera.Connection.IsConnected, this.AssertCommands);
			this.AddListen(this.camera.Status, this.OnStatusChanged);

			this.AddListen(this.replayControl.File.Max, this.OnReplayControlUpdated);
			this.AddListen(this.replayControl.File.Value, this.OnReplayControlUpdated);

			this.AddListen(this.camera.HandlesSet, this.OnHandlesSet);
			this.AddFireChange(this.camera.Connection.IsConnected, () => this.IsConnected);

			// An initial pass, so commands, replay text, progress and record style are set before
			// any watched value changes.
			this.AssertCommands();
			this.AssertReplayInfo();
			this.AssertRecordInfo();
			this.AssertRecordOptionList();
			// Cycle is registered to repeat so the exposure countdown and percent refresh while
			// the status itself stays the same.
			this.AddRepeat(this.Cycle, "CameraControlVM-Cycle");
		}

		/// <summary>
		/// Replay mode shows the panel even with no camera. In every other mode the panel is hidden
		/// only while the camera status is NotConnected.
		/// </summary>
		private void AssertIsVisible() {
			if(this.mode == MainPageMode.Replay) {
				this.isVisible.Value = true;
			} else {
				this.isVisible.Value = this.camera.Status.Value != CameraStatus.NotConnected;
			}
		}

		private void Cycle() {

			this.AssertInfo();
		}

		private void OnStatusChanged() {
			this.AssertCommands();
			this.AssertInfo();
		}

		/// <summary>
		/// A repeat of the current mode is ignored. wasStartMode is read before the new value is
		/// stored. The exposure is stopped only when the mode crosses between the Finder/Video
		/// group and the rest. For example, Finder to Video keeps it running, Finder to Replay
		/// stops it, and Replay to Settings does nothing.
		/// </summary>
		public void SetMode(MainPageMode mode) {

			if(this.mode == mode) {
				return;
			}

			bool wasStartMode = (this.mode == MainPageMode.Video || this.mode ==  MainPageMode.Finder);
			this.mode.Value = mode;

			bool isStartMode = (this.mode == MainPageMode.Video || this.mode == MainPageMode.Finder);

			if(isStartMode != wasStartMode) {
				this.camera.StopExposure();
			}

			this.UpdateStruct(ref this.showReplay, this.mode == MainPageMode.Replay, "ShowReplay");
		}

		/// <summary>
		/// If the camera reports the exposure speed option, it is set to PowerSave once handles are
		/// set. Cameras without the option are left alone.
		/// </summary>
		private void OnHandlesSet() {
			if(this.camera.CameraSpecificOptions.ExposureSpeed.HasOption.Value) {
				this.camera.CameraSpecificOptions.ExposureSpeed.Value.Value = (ushort)CameraSpecificOptionsExposureSpeed.PowerSave;
			}
		}

		/// <summary>
		/// With no connection, both commands are disabled and IsPlaying keeps its last value. Once
		/// connected, Standby allows only TakeImage, and every other status allows only Stop and
		/// sets IsPlaying.
		/// </summary>
		private void AssertCommands() {

			if(!this.camera.Connection.IsConnected.Value) {
				this.stop.SetCanExecute(false);
				this.takeImage.SetCanExecute(false);
			} else {
				var cameraStatus = this.camera.Status.Value;
				this.UpdateStruct(ref this.isPlaying, !(cameraStatus == CameraStatus.Standby), "IsPlaying");
				this.stop.SetCanExecute(!(cameraStatus == CameraStatus.Standby));
				this.takeImage.SetCanExecute(cameraStatus == CameraStatus.Standby);
			}
		}

		/// <summary>
		/// NotConnected and Standby clear the countdown text and reset percent to 0. Any other
		/// status reads the remaining time and percent from the camera.
		/// </summary>
		private void AssertInfo() {
			var cameraStatus = this.camera.Status.Value;

			if(cameraStatus == CameraStatus.NotConnected || cameraStatus == CameraStatus.Standby) {
				this.UpdateString(ref this.timeToGo, string.Empty, "TimeToGo");
				this.UpdateStruct(ref this.imagePercent, 0, "ImagePercent");
				return;
			}

			this.UpdateString(ref this.timeToGo, this.camera.ExposureTimeRemainingString(), "TimeToGo");
			this.UpdateStruct(ref this.imagePercent, this.camera.ExposurePercent(), "ImagePercent");
		}

		private void DoStop() {
			this.camera.StopExposure();
		}

		/// <summary>
		/// Starts an exposure only in Finder or Video mode, first putting the camera into
		/// LiveStream exposure mode. In Replay or Settings the command does nothing.
		/// </summary>
		private void DoTakeImage() {
			MainPageMode pageMode = this.mode.Value;

			if(pageMode == MainPageMode.Finder || pageMode == MainPageMode.Video) {
				this.camera.ExposureMode.Value = CameraExposureMode.LiveStream;
				this.camera.StartExposure();
			}
		}

		public bool IsConnected {
			get {
				return this.camera.Connection.IsConnected.Value;
			}
		}

		public bool IsVisible {
			get {
				return this.isVisible.Value;	
			}
		}

		private SimpleCommand stop = null;
		public ICommand Stop {
			get {
				return this.stop;
			}
		}

		private SimpleCommand takeImage = null;
		public ICommand TakeImage {
			get {
				return this.takeImage;
			}
		}

		private string timeToGo = null;
		public string TimeToGo {
			get {
				return this.timeToGo;
			}
		}

		private double imagePercent = 0;
		public double ImagePercent {
			get {
				return this.imagePercent;
			}
		}

		private bool isPlaying = false;
		public bool IsPlaying {
			get { return this.isPlaying; }
		}

		private bool showReplay = false;
		public bool ShowReplay { get {
			return this.showReplay;
		}}

		/// <summary>
		/// The setter does not store the text. A number moves the replay position, and the shown
		/// text changes when the position listener runs AssertReplayInfo.
		/// </summary>
		private string replayText = null;
		public string ReplayText {
			set {
				this.SetReplayProgress(value);
			}
			get {
				return this.replayText;
			}
		}

		public int ReplayMax {
			get {
				return this.replayControl.File.Max.Value;
			}
		}

		private double replayProgress = 0;
		public double ReplayProgress {get {
			return this.replayProgress;
		}}

		public ICommand ReplayForward { get; private set; }
		public ICommand ReplayBack { get; private set; }

		private ICommand replayForward10 = null;
		public ICommand ReplayForward10 {
			get {
				return this.replayForward10;
			}
		}

		private ICommand replayBack10 = null;
		public ICommand ReplayBack10 {
			get {
				return this.replayBack10;
			}
		}

		/// <summary>
		/// ReplayMax reads straight from the replay file, so its change is raised by hand here.
		/// </summary>
		private void OnReplayControlUpdated() {
			this.AssertReplayInfo();
			this.FireChange("ReplayMax");
		}

		private void AssertReplayInfo() {
			this.UpdateString(
				ref this.replayText,
				String.Format("{0}",
				this.replayControl.File.Value.Value),
				"ReplayText"
			);
			
			// Progress is a percentage: position 25 of max 200 gives 25 / (0.01 × 200) = 12.5. A
			// max of 0 gives 0, so there is no division by zero.
			this.UpdateStruct(ref this.replayProgress, this.replayControl.File.Max.Value == 0 ? 0.0 : (double)this.replayControl.File.Value.Value/(0.01*this.replayControl.File.Max.Value), "ReplayProgress");
		}

		private SimpleCommand record = null;
		public ICommand Record {get {
			return this.record;
		}}

		private string recordButtonStyle = null;
		public string RecordButtonStyle {get {
			return this.recordButtonStyle;
		}}

		private OptionsListVM recordOptionsList = null;
		public OptionsListVM RecordOptionList {get {
			return this.recordOptionsList;
		}}

		private SimpleCommand editRecordDir = null;

		private OptionsListVM backButtonOptionsList = null;
		public OptionsListVM BackButtonOptionsList {get {
			return this.backButtonOptionsList;
		}}

		private OptionsListVM forwardButtonOptionsList = null;
		public OptionsListVM ForwardButtonOptionsList {get {
			return this.forwardButtonOptionsList;
		}}

		private void OnRecordControlIsRecordingChanged(object sender, EventArgs e) {
			this.AssertRecordInfo();
		}

		/// <summary>
		/// The value is a style name: RecordButtonOn while recording, PlayButtonStyle otherwise.
		/// </summary>
		private void AssertRecordInfo() {
			string style = this.recordControl.IsRecording.Value ? "RecordButtonOn" : "PlayButtonStyle";
			
			this.UpdateString(ref this.recordButtonStyle, style, "RecordButtonStyle");
		}

		/// <summary>
		/// Rebuilds the list as a single entry that opens the directory editor. A valid path
		/// C:\Data\Sky shows root plus last folder as "Directory:    C:\..\Sky    &lt;Edit&gt;". An
		/// invalid path shows &lt;Select Directory&gt;.
		/// </summary>
		private void AssertRecordOptionList() {

			this.recordOptionsList.ClearItems();

			if(this.recordControl.RecordDir.IsValid.Value) {
				var path = this.recordControl.RecordDir.Path.Value;
				this.recordOptionsList.AddItem(string.Format("Directory:    {0}..\\{1}    <Edit>", Path.GetPathRoot(path), Path.GetFileName(path)), this.editRecordDir);
			} else {
				this.recordOptionsList.AddItem("<Select Directory>", this.editRecordDir);
			}
		}

		/// <summary>
		/// Non-numeric text is ignored, which leaves the position and the shown text unchanged.
		/// </summary>
		private void SetReplayProgress(string value) {
			int i;
			if(!int.TryParse(value, out i)) {
				return;
			}

			this.replayControl.File.Value.Value = i;
		}
	}
}
