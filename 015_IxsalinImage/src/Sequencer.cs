/*
 * Runs an image sequence on a dedicated background thread that sleeps on an AutoResetEvent until
 * StartSequence or SetState signals it. Each run waits the start delay, then walks rows and
 * repeats: each repeat row by row (Sequential), or all repeats of one row together (Grouped). For
 * each row it sets the filter wheel, binning and exposure time, exposes, and waits for an image
 * through ImageGenerated. It then saves the image as FITS and may run a VBScript. The same event
 * doubles as an interruptible sleep, so a state change ends any delay early and the thread sees
 * Cancelled or shutdown between steps.
 */
using Ixsalin.Core;
using System;
using System.IO;
using System.Threading;

namespace Ixsalin.Image
{
    public class Sequencer : BaseSimpleUpdatable, ISequencer
    {
        public ISmartToggle ToggleSequencer { get; private set; }

        public ISmartHandler<SequencerState> State { get { return state; } }

        public ISmartHandler<int> CurrentRepeat { get { return currentRepeat; } }

        public ISmartHandler<int> CurrentRowNumber { get { return currentRowNumber; } }

        public ISmartHandler<SequenceRowState> RowState { get { return rowState; } }

        public ISetableSmartHandler<bool> AllowScripting { get; private set; }

        private Thread thread;
        /// <summary>
        /// Signalled by StartSequence, SetState and DoShutdown. The worker waits on it both for a
        /// new run and inside every delay, so one Set cuts the current wait short.
        /// </summary>
        private AutoResetEvent are;
        /// <summary>
        /// Guards the read-compare-write of state in StartSequence and SetState.
        /// </summary>
        private object padlock;
        private ThreadSafeSmartHandler<SequencerState> state;
        private ThreadSafeSmartHandler<SequenceRowState> rowState;
        private ThreadSafeSmartHandler<int> currentRowRepeat;
        /// <summary>
        /// Cleared only at shutdown; the worker checks it after each wake-up.
        /// </summary>
        private bool isRunning;

        private ISequenceManager manager;
        private ICamera2 camera;
        private IFilterWheel filterWheel;
        /// <summary>
        /// Set from the camera's ImageGenerated event and cleared by SaveImage, so each row waits
        /// for an image delivered after the previous save.
        /// </summary>
        private IRawImage currentImage;

        private ThreadSafeSmartHandler<int> currentRowNumber;
        private ThreadSafeSmartHandler<int> currentRepeat;

        public Sequencer(ITimingHelper timing, ISequenceManager manager, ICamera2 camera, IFilterWheel filterWheel)
        {
            this.manager = manager;
            this.camera = camera;
            this.filterWheel = filterWheel;
            this.currentRowNumber = new ThreadSafeSmartHandler<int>(timing, 0);
            this.currentRepeat = new ThreadSafeSmartHandler<int>(timing, 0);
            this.state = new ThreadSafeSmartHandler<SequencerState>(timing, SequencerState.Idle);
            this.rowState = new ThreadSafeSmartHandler<SequenceRowState>(timing, SequenceRowState.Idle);
            this.currentRowRepeat = new ThreadSafeSmartHandler<int>(timing, 0);
            this.AllowScripting = new SmartHandler<bool>(false);

            this.currentImage = null;

            AddListen(camera.ImageGenerated, OnImageGen);

            // Start is enabled only when the sequence has rows, the camera is connected and no run
            // is in progress. Stop is enabled only while Running.
            var canRunSequence = CreateSmartBoolHandler(manager.Sequence.Rows, i => { return i.Count > 0; });
            var cameraConnected = CreateSmartBoolHandler(camera.Connection.IsConnected, i => { return i; });
            var isSequenceNotRunning = CreateSmartBoolHandler(state, i => { return i != SequencerState.Running; });
            var startAction = new SmartActionPlus(StartSequence, canRunSequence, cameraConnected, isSequenceNotRunning);

            var isSequenceRunning = CreateSmartBoolHandler(state, i => { return i == SequencerState.Running; });
            var stopAction = new SmartAction(StopSequence, isSequenceRunning);

            this.ToggleSequencer = new ThreadSafeSmartToggle(timing, startAction, null, stopAction, System.String.Empty);

            // Set before the thread starts, so its loop does not exit at once. IsBackground keeps
            // the thread from holding the process open.
            this.isRunning = true;
            this.padlock = new object();
            this.are = new AutoResetEvent(false);
            thread = new Thread(Thread_Start);
            thread.IsBackground = true;
            thread.Start();
        }
        protected override void DoShutdown()
        {
            // The flag is cleared before Set, so the woken worker returns instead of starting a
            // run.
            this.isRunning = false;
            this.are.Set();
        }
        private void StartSequence()
        {
            // Idle, Paused and Cancelled all move to Running under the lock. A call while already
            // Running returns without signalling the worker.
            lock (padlock)
            {
                var s = this.state.Value;
                switch (s)
                {
                    case SequencerState.Idle:
                    case SequencerState.Paused:
                    case SequencerState.Cancelled:
                        this.state.Value = SequencerState.Running;
                        break;
                    case SequencerState.Running:
                        return;
                    default:
                        break;
                }
            }
            are.Set();
        }
        public void StopSequence()
        {
            // The exposure is stopped first. SetState then signals the event, which ends any
            // WaitForTask early so ProcessRow sees Cancelled and returns false.
            ICamera2Extender.StopExposure(camera);
            this.rowState.Value = SequenceRowState.Idle;
            SetState(SequencerState.Cancelled);
        }
        /// <summary>
        /// Returns false for Idle or Cancelled, so callers abandon the run. Paused blocks on the
        /// event until the next signal, then checks again, so whatever state follows decides the
        /// result.
        /// </summary>
        private bool CheckState()
        {
            var s = state.Value;
            switch (s)
            {
                case SequencerState.Idle:
                case SequencerState.Cancelled:
                    return false;
                case SequencerState.Paused:
                    are.WaitOne();
                    return CheckState();
                default:
                    break;
            }

            return true;
        }
        /// <summary>
        /// Sleeps up to expectedTime, less if the event is signalled. It then polls hasFinished
        /// about every millisecond, rechecking state and shutdown on each pass. It returns true
        /// only when hasFinished succeeds while the state still allows running. Passing a lambda
        /// that returns true makes it a plain interruptible delay.
        /// </summary>
        private bool WaitForTask(TimeSpan expectedTime, Func<bool> hasFinished)
        {
            are.WaitOne(expectedTime);

            if ((!CheckState()) || (!isRunning)) return false;

            while (!hasFinished())
            {
                are.WaitOne(TimeSpan.FromMilliseconds(1));
                
                if ((!CheckState()) || (!isRunning)) return false;
            }

            return true;
        }
        private bool ProcessRow(ISequenceRow row, bool isFirst)
        {
            rowState.Value = SequenceRowState.Starting;
            // The delay between exposures is skipped until a row has completed in this run, so a
            // run never opens with it.
            if (!isFirst)
            {
                rowState.Value = SequenceRowState.WaitingBetweenExposure;
                if (!WaitForTask(manager.Sequence.DelayBetweenExposures.Value.Value, () => { return true; })) return false;
            }

            // A row that is off returns false, which leaves the caller's isFirst unchanged.
            if (!row.On.Value) return false;

            rowState.Value = SequenceRowState.ChangingFilter;
            if (filterWheel.Connection.IsConnected())
            {
                // Rows number filters from 1 while the wheel position counts from 0, so row filter
                // 3 targets position 2. The wait lasts until the wheel is idle at that position.
                filterWheel.Target.Value = Equation.ClosestInt(row.FilterWheel.Value.Value - 1);
                if (!WaitForTask(TimeSpan.FromMilliseconds(1), () => { return filterWheel.State.Value == FilterWheelState.Idle && filterWheel.Position.Value == row.FilterWheel.Value.Value-1; })) return false;
            }

            rowState.Value = SequenceRowState.Exposing;
            if (!SetBinning(row.Binning.Value.Value) || !SetExposureTime(row.ExposureTime.Value.Value)) return false;
            camera.StartExposure();
            // Waits the full exposure time first, then polls until the camera reports
            // DownloadingImage.
            if (!WaitForTask(row.ExposureTime.Value.Value, () =>  { return camera.Status.Value == CameraStatus.DownloadingImage; })) return false;

            rowState.Value = SequenceRowState.Downloading;
            // Standby marks the end of the download. The second wait then holds until the
            // ImageGenerated handler has stored the image.
            if (!WaitForTask(TimeSpan.FromMilliseconds(1), () => { return camera.Status.Value == CameraStatus.Standby; })) return false;
            if (!WaitForTask(TimeSpan.FromMilliseconds(1), () => { return currentImage != null; })) return false;

            rowState.Value = SequenceRowState.Saving;
            SaveImage(row);

            rowState.Value = SequenceRowState.Finished;
            currentRowRepeat.Value++;

            rowState.Value = SequenceRowState.Idle;

            // The script runs after saving, and WaitForExit blocks this worker thread until it
            // ends. A launch failure is only logged, and the row still counts as done.
            if (!String.IsNullOrWhiteSpace(row.Script.Value))
            {
                var ext = System.IO.Path.GetExtension(row.Script.Value);

                if (String.Equals(ext, ".vbs", StringComparison.OrdinalIgnoreCase) || String.Equals(ext, ".vb", StringComparison.OrdinalIgnoreCase))
                { 
                    System.Diagnostics.ProcessStartInfo StartAPP = new System.Diagnostics.ProcessStartInfo(row.Script.Value);
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo = StartAPP;
                    try
                    {
                        p.Start();
                        p.WaitForExit();
                        
                    }
                    catch (Exception ex)
                    {
                        DebugReporter.WriteMessage("Script Exception: " + ex);
                    }
                    finally
                    {
                        p.Close();
                    }
                }
                else
                    DebugReporter.WriteMessage("Unknown file extension");
            }

            return true;
        }
        private void Thread_Start()
        {
            while (isRunning)
            {
                are.WaitOne();

                if (!isRunning)
                    return;

                // A wake-up in Idle or Cancelled, such as the one from StopSequence, does nothing,
                // and the loop waits again.
                if (state.Value != SequencerState.Cancelled && state.Value != SequencerState.Idle)
                {
                    this.rowState.Value = SequenceRowState.WaitingBeforeStart;
                    // The start delay's result is not used; a cancel during the delay is caught by
                    // the State checks at the top of the loops.
                    WaitForTask(manager.Sequence.DelayBeforeStart.Value.Value, () => { return true; });

                    int repeats, rows;
                    // Repeats and the row count are read once, so rows added during a run are not
                    // processed in that run.
                    repeats = manager.Sequence.TotalRepeats.Value.Value;
                    rows = manager.Sequence.Rows.Count;

                    // With rows A, B and 2 repeats, Sequential runs A B A B, while Grouped below
                    // runs A A B B.
                    if (this.manager.Sequence.SeqType.Value == SequenceType.Sequential)
                    {
                        bool isFirst = true;
                        for (int repeat = 0; repeat < repeats; repeat++)
                        {
                            if (this.State.Value == SequencerState.Cancelled)
                                break;

                            this.currentRepeat.Value = repeat + 1;

                            for (int row = 0; row < rows; row++)
                            {
                                if (this.State.Value == SequencerState.Cancelled)
                                    break;

                                this.currentRowNumber.Value = row + 1;

                                var res = ProcessRow(this.manager.Sequence.Rows[row], isFirst);

                                // isFirst turns false only after a row completes, so rows that are
                                // off and come before the first real exposure add no delay.
                                if (res)
                                {
                                    if (isFirst)
                                        isFirst = false;
                                }
                            }
                        }
                    }
                    else if(manager.Sequence.SeqType.Value == SequenceType.Grouped)
                    {
                        bool isFirst = true;
                        for (int row = 0; row < rows; row++)
                        {
                            if (this.State.Value == SequencerState.Cancelled)
                                break;

                            this.currentRowNumber.Value = row + 1;

                            for (int repeat = 0; repeat < repeats; repeat++)
                            {
                                if (this.State.Value == SequencerState.Cancelled)
                                    break;

                                this.currentRepeat.Value = repeat + 1;

                                var res = ProcessRow(this.manager.Sequence.Rows[row], isFirst);

                                if (res)
                                {
                                    if (isFirst)
                                        isFirst = false;
                                }
                            }
                        }
                    }

                    // Only a run that ended while still Running turns the toggle off and returns
                    // to Idle. A cancelled run stays Cancelled, which StartSequence accepts for
                    // the next start.
                    if (this.State.Value == SequencerState.Running)
                    {
                        this.ToggleSequencer.DoOff();
                        SetState(SequencerState.Idle);
                    }

                    this.currentRepeat.Value = 0;
                    this.currentRowNumber.Value = 0;
                }
            }
        }

        private void SaveImage(ISequenceRow row)
        {
            int repeat = 0;
            IImage image = currentImage.CreateImage(null, null);

            // The path is {save location}/{sequence name}_{row
            // filename}_Filter{filter}_Repeat{repeat}.fit. While that name exists, _(1), _(2) and
            // so on are tried. If ..._Repeat2.fit and ..._Repeat2_(1).fit both exist, the image is
            // saved as ..._Repeat2_(2).fit.
            string path = String.Format(@"{0}/{1}_{2}_Filter{3}_Repeat{4}.fit", manager.Sequence.ImageSaveLocation.Path.Value, manager.Sequence.Name.Value, row.Filename.Value, row.FilterWheel.Value, this.CurrentRepeat.Value);

            while (File.Exists(path))
            {
                repeat++;
                path = String.Format(@"{0}/{1}_{2}_Filter{3}_Repeat{4}_({5}).fit", manager.Sequence.ImageSaveLocation.Path.Value, manager.Sequence.Name.Value, row.Filename.Value, row.FilterWheel.Value, this.CurrentRepeat.Value, repeat);
            }

            image.SaveFITS(String.Format(@"{0}/{1}_{2}_Filter{3}_Repeat{4}{5}.fit", manager.Sequence.ImageSaveLocation.Path.Value, manager.Sequence.Name.Value, row.Filename.Value, row.FilterWheel.Value, this.CurrentRepeat.Value, repeat == 0 ? String.Empty : "_(" + repeat.ToString() + ")"));
            currentImage = null;
        }
        private void OnImageGen(IRawImage image)
        {
            this.currentImage = image;
        }

        private void SetState(SequencerState state)
        {
            lock (padlock)
            {
                // Setting the same state again is a no-op, with no update and no signal.
                if (this.state.Value == state)
                    return;

                this.state.Value = state;
                FireUpdated();
            }

            // The signal wakes the worker from any wait so it reads the new state.
            are.Set();
        }

        private bool SetExposureTime(TimeSpan value)
        {
            this.camera.ExposureTime.Value.Value = value;
            return true;
        }

        private bool SetBinning(int value)
        {
            // One value sets both axes, so binning is always square.
            this.camera.XBin.Value.Value = value;
            this.camera.YBin.Value.Value = value;
            return true;
        }
    }
}
