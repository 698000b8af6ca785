/*
 * Builds a read-only list of progress view models, one per row the sequencer reports. The list is
 * rebuilt whenever the sequencer's RowProgress changes.
 */
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequenceRowsROVM : VMBaseCore
    {
        private ISequence sequence;
        private ISequencer2 sequencer;

        public SequenceRowsROVM(ISequence sequence, ISequencer2 sequencer)
            : base()
        {
            this.sequence = sequence;
            this.sequencer = sequencer;

            Rows = new ObservableCollection<SequenceRowProgressVM>();
            AddListen(sequencer.RowProgress, UpdateRows, false);

            AddFireChange(sequencer.AllowScripting, "ShowScripting");
        }

        private void UpdateRows()
        {
            // The list is rebuilt from scratch, and row numbers start at 1, so existing items are
            // replaced rather than updated.
            Rows.Clear();
            int n = 0;
            foreach (var row in sequencer.RowProgress)
            {
                Rows.Add(new SequenceRowProgressVM(row, ++n));
            }
        }

        public ObservableCollection<SequenceRowProgressVM> Rows { get; set; }
    }
}
