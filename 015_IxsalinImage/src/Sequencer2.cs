/*
 * Runs an image sequence as a state machine whose Update override maps the current Sequencer2State
 * to the next one. DoStart builds one SequenceRowProgress per row and a to-do list that holds each
 * row once per repeat, in Sequential or Grouped order, skipping rows that are off. Each pass
 * through StartRow takes the next entry, moves the filter wheel if one is connected, exposes and
 * saves the FITS image delivered through ImageGenerated. It may then run the row's script through
 * SequenceScriptRunner before waiting and moving on. Pausing holds the machine in its current
 * state; stopping stops the exposure and the machine.
 */
using Ixsalin.Core;
using System;
using System.IO;
using System.Linq;
using System.Threading;
namespace Ixsalin.Image
{
    public class Sequencer2 : 
        IxsalinStateMachine<Sequencer2State>, 
        ISequencer2
    {
        public ISmartToggle StartStopToggle { get; private set; }
        public ISmartToggle PauseToggle { get; private set; }

        public IProgress Progress { get { return progress; } }
        public IArray<ISequenceRowProgress> RowProgress { get { return progressRows; } }
        public ISetableSmartHandler<bool> AllowScripting { get; private set; }
        public IScriptRunner ScriptRunner { get { return scriptRunner; } }

        public ISmartHandler<int> ToDoIndex { get { return toDoIndex; } }
        public IArray<SequenceRowProgress> ToDoList { get { return toDoList; } }
        /// <summary>
        /// While paused, Update sleeps this long and returns its state unchanged, so a pause lasts
        /// until Unpause with roughly millisecond polling.
        /// </summary>
        private TimeSpan pauseWait = TimeSpan.FromMilliseconds(1);
        private ITimingHelper timing;
        private ICamera2 camera;
        private IFilterWheel filterWheel;
        private ISequence sequence;

        private Progress progress;

        private PublicArray<ISequenceRowProgress, SequenceRowProgress> progressRows;
        private SmartHandler<int> toDoIndex;
        /// <summary>
        /// The same SequenceRowProgress appears here once per repeat, so EndRow on any of its
        /// entries advances that row's shared repeat count.
        /// </summary>
        private SimpleArray<SequenceRowProgress> toDoList;
        private SequenceRowProgress current;
        private IRawImage rawImage;

        /// <summary>
        /// Starts false and is recomputed by AssertCanRunSequence whenever the camera connection or
        /// the rows change. It gates the Start action.
        /// </summary>
        private SmartHandler<bool> canRunSequence;
        private SmartHandler<bool> canPauseSequence;
        private bool paused;

        private SequenceScriptRunner scriptRunner;

        public Sequencer2(ITimingHelper timing, ICamera2 camera, IFilterWheel filterWheel, ISequence sequence) :
            base(timing, "Sequencer2")
        {
            this.timing = timing;
            this.camera = camera;
            this.filterWheel = filterWheel;
            this.sequence = sequence;
            this.progress = new Progress();
            this.progressRows = new PublicArray<ISequenceRowProgress, SequenceRowProgress>();
            this.toDoIndex = new SmartHandler<int>(0);
            this.toDoList = new SimpleArray<SequenceRowProgress>();
            this.canRunSequence = new SmartHandler<bool>(false);
            this.canPauseSequence = new SmartHandler<bool>(false);
            this.scriptRunner = new SequenceScriptRunner();
            this.AllowScripting = new SmartHandler<bool>(false);

            // Start is enabled through canRunSequence, and Pause through canPauseSequence, which
            // DoStart sets and stopping clears.
            this.StartStopToggle = new SmartToggle(new SmartAction(DoStart, canRunSequence), "Start", new SmartAction(DoStop), "Stop");
            this.PauseToggle = new SmartToggle(new SmartAction(Pause, canPauseSequence), "Pause", new SmartAction(Unpause), "Resume");

            AddListen(camera.ImageGenerated, OnImageGenerated);
            AddListen(camera.Connection.IsConnected, AssertCanRunSequence);
            AddListen(sequence.Rows, AssertCanRunSequence);
        }

        protected override void OnStop()
        {
            // Leaves the controls showing a stopped run: pause is disabled and the start/stop
            // toggle is off.
            this.canPauseSequence.Value = false;
            ((SmartToggle)this.StartStopToggle).SetIsOn(false);
        }

        private void AssertCanRunSequence()
        {
            if (!camera.Connection.IsConnected())
            {
                this.canRunSequence.Value = false;
                return;
            }
            if (sequence.Rows.Count == 0)
            {
                this.canRunSequence.Value = false;
                return;
            }
            this.canRunSequence.Value = true;
        }
        private void OnImageGenerated(IRawImage image)
        {
            this.rawImage = image;
        }
        private void DoStart()
        {
            int repeats = sequence.TotalRepeats.Value.Value;
            int n = sequence.Rows.Count;
            // Progress rows are made for every row, including rows that are off, so RowProgress
            // lists them all; only the to-do list skips rows that are off.
            this.progress.Start(0);
            this.progressRows.Clear(false);

            int i;
            for (i = 0; i < n; i++)
            {
                this.progressRows.Add(new SequenceRowProgress(sequence.Rows[i], i+1, repeats, timing, camera));
            }
            progressRows.FireUpdated();

            this.toDoIndex.Value = 0;
            this.toDoList.Clear();

            // With rows A, B and 3 repeats, Sequential queues A B A B A B and Grouped queues A A A
            // B B B.
            switch (sequence.SeqType.Value)
            {
                case SequenceType.Sequential:
                    for (int repeat = 0; repeat < repeats; repeat++)
                    {
                        for (int row = 0; row < n; row++)
                        {
                            AddToDo(progressRows.SimpleArray[row]);
                        }
                    }
                    break;
                case SequenceType.Grouped:
                    for (int row = 0; row < n; row++)
                    {
                        for (int repeat = 0; repeat < repeats; repeat++)
                        {
                            AddToDo(progressRows.SimpleArray[row]);
                        }
                    }
                    break;
                default:
                    break;
            }
            // An image left over from before the start is dropped, so the first WaitForImage waits
            // for a new one.
            this.rawImage = null;
            this.canPauseSequence.Value = true;
            Start(Sequencer2State.Start);
        }

        private void AddToDo(SequenceRowProgress row)
        {
            if (row.On)
            {
                this.toDoList.Add(row, true);
            }
        }

        private void Pause()
        {
            this.paused = true;
        }

        private void Unpause()
        {
            this.paused = false;
        }

        private void DoStop()
        {
            this.canPauseSequence.Value = false;
            // Clearing paused here means the next run does not begin paused.
            this.paused = false;
            this.progress.Cancel();
            this.camera.StopExposure();
            Stop();
        }
        /// <summary>
        /// Checks every queued entry that has a script before anything runs. A script must be an
        /// existing .vb or .vbs file. A valid one moves on to the next entry. A missing file,
        /// another extension or an ArgumentException from the path each set an error on
        /// scriptRunner and return false.
        /// </summary>
        private bool CheckScripts()
        {
            foreach (var item in this.toDoList)
            {
                if (!String.IsNullOrWhiteSpace(item.Script))
                {
                    try
                    {
                        if (File.Exists(item.Script))
                        {
                            var ext = System.IO.Path.GetExtension(item.Script);

                            if (String.Equals(ext, ".vbs", StringComparison.OrdinalIgnoreCase) || String.Equals(ext, ".vb", StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            else
                            {
                                DebugReporter.WriteMessage("Unknown file extension");
                                this.scriptRunner.Error.SetError("Unknown file extension", String.Format("Row {0}: Script must be a vb or vbs file. Please Check that the path is formatted correctly.", item.Filename));
                                return false;
                            }
                        }
                        else
                        {
                            DebugReporter.WriteMessage("Script File doesn't exist");
                            this.scriptRunner.Error.SetError("Script File doesn't exist", String.Format("Row {0}: Script File doesn't exist. Please Check that the path is formatted correctly.", item.Filename));
                            return false;
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        CrashReporter.WriteException("Scripting argument exception", ex);
                        this.scriptRunner.Error.SetError("Starting script thread failed", String.Format("Row {0}: An error has occured whilst testing the file path of your script.\n Please Check that the path is formatted correctly.", item.Filename));
                    }
                    return false;
                }
            }
            return true;
        }

        protected override Sequencer2State Update(Sequencer2State state)
        {
            if (paused)
            {
                WaitFor(pauseWait);
                return state;
            }

            switch (state)
            {
                case Sequencer2State.Start:
                    // With scripting allowed, one bad script ends the run in Finished before the
                    // start delay or any exposure.
                    if (this.AllowScripting.Value == true)
                        if (CheckScripts() == false)
                            return Sequencer2State.Finished;
                    return Sequencer2State.DelayAtStart;
                case Sequencer2State.DelayAtStart:
                    WaitFor(sequence.DelayBeforeStart.Value.Value);
                    return Sequencer2State.StartRow;
                case Sequencer2State.StartRow:
                    if (this.toDoIndex.Value >= this.toDoList.Count)
                    {
                        this.progress.Complete();
                        Stop();
                        return Sequencer2State.Finished;
                    }

                    this.current = toDoList[toDoIndex.Value++];
                    // StartRow switches the entry to Running, which makes its timer callback start
                    // tracking the camera's percentages.
                    this.current.StartRow();

                    // With no wheel, or a disconnected one, the filter step is skipped and the
                    // image is taken on whatever filter is in place.
                    if (this.filterWheel != null)
                        if (this.filterWheel.Connection.IsConnected.Value)
                            return Sequencer2State.SetFilter;

                    return Sequencer2State.TakeImage;
                case Sequencer2State.SetFilter:
                    // Row filter numbers start at 1 and wheel positions at 0, so filter 1 targets
                    // position 0.
                    this.filterWheel.Target.Value = this.current.FilterWheel - 1;
                    return Sequencer2State.WaitForFilter;
                case Sequencer2State.WaitForFilter:
                    // Returning WaitForFilter keeps polling until the wheel is idle at the target
                    // position.
                    if (filterWheel.State.Value != FilterWheelState.Idle)
                        return Sequencer2State.WaitForFilter;

                    if (filterWheel.Position.Value != this.current.FilterWheel - 1)
                        return Sequencer2State.WaitForFilter;

                    return Sequencer2State.TakeImage;
                case Sequencer2State.Dither:
                    return Sequencer2State.TakeImage;
                case Sequencer2State.TakeImage:
                    // Dark mode follows the sequence's exposure mode on every image.
                    camera.DarkModeControl.DarkMode.Value = this.sequence.ExposureMode.Value == SequenceExposureMode.Dark ? true : false;
                    this.camera.SetBinning(this.current.Binning);
                    this.camera.ExposureTime.Value.Value = this.current.ExposureTime;
                    camera.StartExposure();
                    // WaitFor covers the exposure time; WaitForImage then polls until
                    // ImageGenerated has supplied the frame.
                    WaitFor(current.ExposureTime);
                    return Sequencer2State.WaitForImage;
                case Sequencer2State.WaitForImage:
                    // The field is read once, so the null check and the save use the same image.
                    // It is then cleared so the next entry waits for a new one.
                    var raw = rawImage;
                    if (raw == null)
                        return Sequencer2State.WaitForImage;
                    this.rawImage = null;
                    // The file is named Filename_RowNumber_N_of_Repeats.fit, with N counted from 1
                    // because EndRow has not yet run. For example, filename M31, row 2, first of 3
                    // repeats gives M31_2_1_of_3.fit.
                    raw.SaveFITS(System.IO.Path.Combine(sequence.ImageSaveLocation.Path.Value, String.Format("{0}_{1}_{2}_of_{3}.fit", current.Filename, current.RowNumber, current.RepeatsDone + 1, current.Repeats)), false);

                    // An entry with no script still passes through RunScript, which marks itself
                    // done at once.
                    if (this.AllowScripting.Value == true)
                        return Sequencer2State.RunScript;
                    return Sequencer2State.WaitBetweenRow;
                case Sequencer2State.RunScript:
                    scriptRunner.Run(current.Script);
                    return Sequencer2State.WaitForScript;
                case Sequencer2State.WaitForScript:
                    if (scriptRunner.IsDone)
                        return Sequencer2State.WaitBetweenRow;
                    return Sequencer2State.WaitForScript;
                case Sequencer2State.WaitBetweenRow:
                    // EndRow advances the entry's repeat count. Overall progress is then given the
                    // already incremented index and the list size: after the third of six entries
                    // it receives 3 and 6.
                    current.EndRow();
                    this.progress.UpdatePercent(this.toDoIndex.Value, this.toDoList.Count);

                    // This delay also runs after the last entry, before StartRow finds the list
                    // exhausted.
                    WaitFor(sequence.DelayBetweenExposures.Value.Value);
                    return Sequencer2State.StartRow;
                default:
                    return Sequencer2State.Finished;
            }
        }

        /// <summary>
        /// Exposes the base class's CurrentState through the interface.
        /// </summary>
        ISmartHandler<Sequencer2State> ISequencer2.CurrentState { get { return CurrentState; } }
    }
    /// <summary>
    /// Runs one script through cscript on a background thread and reports completion through
    /// IsDone, which Update polls in WaitForScript. Failures are recorded on Error rather than
    /// thrown.
    /// </summary>
    class SequenceScriptRunner : IScriptRunner
    {
        public bool IsDone { get; private set; }
        public IIxsalinError Error { get; private set; }

        System.Diagnostics.Process proc;
        private string file;

        public SequenceScriptRunner()
        {
            this.IsDone = false;
            this.Error = new IxsalinError();
        }

        public void Run(string file)
        {
            this.file = file;
            // IsDone is reset before any check, so a caller polling right after Run does not see
            // the previous script's completion.
            this.IsDone = false;
            // An empty or blank path means there is nothing to run, and it completes at once.
            if (!String.IsNullOrWhiteSpace(file))
            {
                if (!File.Exists(file))
                {
                    DebugReporter.WriteMessage("Script Exception: Script file doesn't exist");
                    this.Error.SetError("Script thread failed", String.Format("Script {0}:\nAn error has occured whilst trying to run your script. Please Check that the path is formatted correctly and your script is runnable.", file));
                    IsDone = true;
                    return;
                }
                
                System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                processStartInfo.FileName = System.IO.Path.GetFileName("cscript");
                processStartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
                // //B runs cscript in batch mode and //Nologo suppresses its banner. The full path
                // is quoted so spaces survive, and the working directory is the script's folder.
                processStartInfo.Arguments = "//B //Nologo \"" + System.IO.Path.GetFullPath(file) + "\"";

                proc = new System.Diagnostics.Process();
                proc.StartInfo = processStartInfo;
                // The process runs on its own thread, so Update keeps polling IsDone instead of
                // blocking.
                Thread thread = new System.Threading.Thread(Thread_Main);
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                IsDone = true;
            }
        }

        private void Thread_Main()
        {
            try
            {
                proc.Start();
                proc.WaitForExit();
                
            }
            catch (Exception ex)
            {
                DebugReporter.WriteMessage("Script Exception: " + ex);
                this.Error.SetError("Script thread failed", String.Format("Script {0}:\nAn error has occured whilst trying to run your script. Please Check that the path is formatted correctly and your script is runnable.", file));
            }
            finally
            {
                // IsDone is set in finally, so the sequence moves on even if the script fails to
                // start.
                proc.Close();
                IsDone = true;
            }
        }
    }
}
