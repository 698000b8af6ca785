/*
 * Wraps one editable sequence row for a view. Filename, On and Script pass straight through to the
 * row's handlers, while Binning, ExposureTime and FilterWheel expose the row's ranges directly.
 * The Delete and move commands act on this row by selecting it in the owning sequence and then
 * running that sequence's selected-row action.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequenceRowVM : VMBaseCore
    {
        private ISequenceRow row;
        private ISequence sequence;
        private ISetableSmartHandler<string> filename;
        private ISetableSmartHandler<bool> on;
        private ISetableSmartHandler<string> script;
        public SequenceRowVM(ISequenceRow row, ISequence sequence, int rowNumber)
            : base()
        {
            this.row = row;
            this.sequence = sequence;

            // RowNumber is the 1-based position the rows view model assigned when it built this
            // item.
            this.RowNumber = rowNumber;

            this.filename = row.Filename;
            this.on = row.On;
            this.Binning = row.Binning;
            this.ExposureTime = row.ExposureTime;
            this.FilterWheel = row.FilterWheel;
            this.script = row.Script;

            this.Delete = new SmartAction(OnDeleteRow);
            this.MoveSelectedRowUp = new SmartAction(OnMoveSelectedRowUp);
            this.MoveSelectedRowDown = new SmartAction(OnMoveSelectedRowDown);
        }

        /// <summary>
        /// The row is selected first so the sequence's delete removes this row whatever was
        /// selected before. The selection is left pointing at this row afterwards.
        /// </summary>
        private void OnDeleteRow()
        {
            sequence.SelectedRow.Value = row;
            sequence.DeleteSelectedRow.Perform();
        }


        /// <summary>
        /// Uses the same select-then-perform pattern, so the move applies to this row.
        /// </summary>
        private void OnMoveSelectedRowUp()
        {
            sequence.SelectedRow.Value = row;
            sequence.MoveSelectedRowUp.Perform();
        }

        private void OnMoveSelectedRowDown()
        {
            sequence.SelectedRow.Value = row;
            sequence.MoveSelectedRowDown.Perform();
        }

        public ISmartAction Delete { get; private set; }
        public ISmartAction MoveSelectedRowUp { get; private set; }
        public ISmartAction MoveSelectedRowDown { get; private set; }

        public int RowNumber { get; private set; }
        /// <summary>
        /// Reads and writes go straight to the row's handler, so the view and the row always show
        /// the same value.
        /// </summary>
        public string Filename { get { return filename.Value; } set { filename.Value = value; } }
        public bool On { get { return on.Value; } set { on.Value = value; } }
        public ISmartRangeInt Binning { get; private set; }
        public ISmartRangeTimeSpan ExposureTime { get; private set; }
        public ISmartRangeInt FilterWheel { get; private set; }
        public string Script { get { return script.Value; } set { script.Value = value; } }

    }
}
