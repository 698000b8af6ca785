/*
 * Presents one row's progress while a sequence runs. The row's settings are read once into plain
 * properties, and only Progress, Status and ProgressString raise change notifications, driven by
 * the row's progress percent and status handlers.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequenceRowProgressVM : VMBaseCore
    {
        private ISmartHandler<SequencerRowProgressStatus> status;
        private IProgress progress;
        private ISequenceRowProgress row;

        public SequenceRowProgressVM(ISequenceRowProgress row, int rowNumber)
            : base()
        {
            // The row is kept so ProgressString can read RepeatsDone and Repeats when it is
            // evaluated.
            this.row = row;

            RowNumber = rowNumber;
            // These are read once at construction and never refreshed, so later changes to the row
            // do not show here.
            On = row.On;
            Filename = row.Filename;
            ExposureTime = row.ExposureTime;
            Binning = row.Binning;
            FilterWheel = row.FilterWheel;
            Script = row.Script; 
            this.progress = row.Progress;
            this.status = row.Status;

            AddFireChange(this.progress.ProgressPercent, () => Progress);
            AddFireChange(this.status, () => Status);
            // ProgressString is tied to the percent handler, so its repeat count refreshes only
            // when the percent changes.
            AddFireChange(this.progress.ProgressPercent, () => ProgressString);
        }

        public int RowNumber { get; private set; }
        public bool On { get; set; }
        public string Filename { get; private set; }
        public TimeSpan ExposureTime { get; private set; }
        public int Binning { get; private set; }
        public int FilterWheel { get; private set; }
        public string Script { get; private set; }

        public string ProgressString { get { return row.RepeatsDone + " / " + row.Repeats; } }
        public double Progress { get { return progress.ProgressPercent.Value; } }
        public string Status { get { return status.Value.ToString(); } }
    }
}
