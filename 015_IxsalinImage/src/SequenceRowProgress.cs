/*
 * Tracks one sequence row's progress across its repeats for display. A sequencer calls StartRow
 * before each exposure and EndRow after it. Meanwhile a repeating timer callback, Cycle, turns the
 * camera's exposure and download percentages into a percent for the row. Rows that are switched
 * off start as NotRunning, refuse StartRow and ignore EndRow, so their percent stays at zero.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class SequenceRowProgress : BaseTimeListener, ISequenceRowProgress
    {
        public int RowNumber { get; private set; }
        public int RepeatsDone { get { return repeatsDone; } }
        public int Repeats { get { return repeats; } }
        public bool On { get { return row.On.Value; } }
        public string Filename { get { return row.Filename.Value; } }
        public TimeSpan ExposureTime { get { return row.ExposureTime.Value.Value; } }
        public int Binning { get { return row.Binning.Value.Value; } }
        public int FilterWheel { get { return row.FilterWheel.Value.Value; } }
        public string Script { get { return row.Script.Value; } }
        public IProgress Progress { get { return progress; } }
        public ISmartHandler<SequencerRowProgressStatus> Status { get { return status; } }

        private int repeats;
        private int repeatsDone;

        private ISequenceRow row;
        private Progress progress;

        private SmartHandler<SequencerRowProgressStatus> status;

        private ICamera2 camera;

        public SequenceRowProgress(ISequenceRow row, int rowNumber, int repeats, ITimingHelper timing, ICamera2 camera)
            : base(timing)
        {
            this.repeats = repeats;
            this.row = row;
            this.RowNumber = rowNumber;

            this.repeatsDone = 0;
            this.progress = new Progress();

            if(On)
                this.progress.Start(0);

            this.status = new SmartHandler<SequencerRowProgressStatus>(On ? SequencerRowProgressStatus.Waiting : SequencerRowProgressStatus.NotRunning);

            this.camera = camera;

            // Cycle runs on the timing helper's repeat, so the percent moves while a repeat is
            // Running without any call from the sequencer.
            AddRepeat(Cycle, "SequenceRowProgressCycle");
        }

        private void Cycle()
        {
            if (status.Value == SequencerRowProgressStatus.NotRunning)
                this.progress.UpdatePercent(0);

            if (status.Value == SequencerRowProgressStatus.Running)
                UpdateProgress();
        }

        private void UpdateProgress()
        {
            switch (camera.Status.Value)
            {
                case CameraStatus.TakingImage:
                    // Each repeat owns 100/repeats percent: the exposure fills the first half of
                    // that slice and the download fills the second. With repeats 4, repeatsDone 1
                    // and the exposure at 50%: 50*0.5/4 + 25 = 31.25%. A download at 50% gives
                    // (50+25)/4 + 25 = 43.75%.
                    progress.UpdatePercent(((camera.ExposurePercent() * 0.5d) / repeats) + (100d * ((double)repeatsDone / (double)repeats)));
                    break;
                case CameraStatus.DownloadingImage:
                    progress.UpdatePercent(((50d + camera.DownloadPercent.Value * 0.5d) / repeats) + (100d * ((double)repeatsDone / (double)repeats)));
                    break;
                // Other camera states leave the percent where it was.
                default:
                    break;
            }
            DebugReporter.WriteMessage(String.Format("Progress: {0}%", progress.ProgressPercent.Value));
            DebugReporter.WriteMessage(String.Format("Progress: {0}%", camera.ExposurePercent()));
        }

        public bool StartRow()
        {
            if (!On)
                return false;

            this.status.Value = SequencerRowProgressStatus.Running;
            return true;
        }
        /// <summary>
        /// Called once per finished repeat; the same object is shared by every repeat of the row.
        /// </summary>
        public void EndRow()
        {
            if (!On)
                return;

            repeatsDone++;

            // After the last repeat the row becomes Finished. Otherwise it goes back to Waiting,
            // with the percent set from repeatsDone out of repeats.
            if (repeatsDone == repeats)
            {
                this.progress.Complete();
                status.Value = SequencerRowProgressStatus.Finished;
            }
            else
            {
                progress.UpdatePercent(repeatsDone, repeats);
                status.Value = SequencerRowProgressStatus.Waiting;
            }
        }
    }
}
