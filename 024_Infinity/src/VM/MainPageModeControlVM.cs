/*
 * Holds the main page mode, starting in Finder, and the commands that switch it between Finder,
 * Video, Replay and Settings. Mode hands out the handler itself so other code can listen to it,
 * and each change is written to the debug reporter. A one-entry replay directory list is also kept
 * and rebuilt whenever the replay directory path changes.
 */
using System;
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Ixsalin.WPF.Controls;
using System.IO;
using WPath = System.IO.Path;

namespace Infinity.VM {	
	public class MainPageModeControlVM : VMBase{

		private SmartHandler<MainPageMode> mode = null;
		private IDemoCamReplayControl replayControl = null;

		public MainPageModeControlVM(IDemoCamReplayControl replayControl) : base(null) {
			this.replayControl = replayControl;
			this.mode = new SmartHandler<MainPageMode>(MainPageMode.Finder);
			this.GoFinder = this.CreateCommand(() => {
				this.mode.Value = MainPageMode.Finder;
			});
			this.GoVideo = this.CreateCommand(() => {
				this.mode.Value = MainPageMode.Video;
			});
			this.GoReplay = this.CreateCommand(() => {
				this.mode.Value = MainPageMode.Replay;
			});

			this.GoSettings = this.CreateCommand(() => {
				this.mode.Value = MainPageMode.Settings;
			});

			this.replayOptionsList = new OptionsListVM();
			// Created before the first AssertReplayOptionList call below, because every entry that
			// list builds uses this command.
			this.editReplayDir = new SimpleCommand(replayControl.ReplayDir.Edit, true);

			this.AddListen(replayControl.ReplayDir.Path, this.AssertReplayOptionList);
			this.AssertReplayOptionList();

			this.AddFireChange(this.mode, () => this.Mode);
			this.AddListen(this.mode, () => {
				DebugReporter.WriteMessage(String.Format("ModeChanged: {0}", this.mode.Value));
			});
		}

		/// <summary>
		/// A valid path shows its root and last folder, so D:\Replays\Night becomes "Directory:
		/// D:\..\Night    &lt;Edit&gt;". Otherwise the entry reads &lt;Select Directory&gt;. Both
		/// entries open the directory editor.
		/// </summary>
		private void AssertReplayOptionList() {

			this.replayOptionsList.ClearItems();
			
			if(this.replayControl.ReplayDir.IsValid.Value) {
				var path = this.replayControl.ReplayDir.Path.Value;
				this.replayOptionsList.AddItem(
					string.Format("Directory:    {0}..\\{1}    <Edit>", 
					WPath.GetPathRoot(path), 
					WPath.GetFileName(path)
					),
					this.editReplayDir
				);
			} else {
				this.replayOptionsList.AddItem(
					"<Select Directory>",
					this.editReplayDir
				);
			}
		}

		public ISmartHandler<MainPageMode> Mode {get {
			return this.mode;
		}}

		public ICommand GoFinder {get; private set;}
		public ICommand GoVideo {get; private set;}
		public ICommand GoReplay {get; private set;}
		public ICommand GoSettings {get; private set;}

		SimpleCommand editReplayDir = null;

		OptionsListVM replayOptionsList = null;
		public OptionsListVM ReplayOptionList {get {
			return this.replayOptionsList;
		}}
	}
}
