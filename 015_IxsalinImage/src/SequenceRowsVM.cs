/*
 * Keeps an editable list of row view models in step with the sequence's rows. It rebuilds the list
 * each time the rows change and exposes the sequencer's scripting flag as ShowScripting.
 */
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequenceRowsVM : VMBaseCore
    {
        private ISequence sequence;
        private ISequencer2 sequencer;
        public SequenceRowsVM(ISequence sequence, ISequencer2 sequencer)
            : base()
        {
            this.sequence = sequence;
            this.sequencer = sequencer;

            Rows = new ObservableCollection<SequenceRowVM>();
            AddListen(sequence.Rows, UpdateRows, true);

            AddFireChange(sequencer.AllowScripting, () => ShowScripting);
        }


        private void UpdateRows()
        {
            Rows.Clear();
            int n = 0;
            foreach (var row in sequence.Rows)
            {
                // Each item gets the sequence, so its commands can route through the sequence's
                // selection. Numbering starts at 1.
                Rows.Add(new SequenceRowVM(row, sequence, ++n));
            }
        }

        /// <summary>
        /// Mirrors sequencer.AllowScripting, and the change notification is raised from that
        /// handler.
        /// </summary>
        public bool ShowScripting
        {
            get { return sequencer.AllowScripting.Value; }
            private set { sequencer.AllowScripting.Value = value; }
        }


        public ISequence Sequence { get { return sequence; } }

        public ObservableCollection<SequenceRowVM> Rows { get; set; }
    }
}
