/*
 * Builds the sequencer tab from the sequence manager and the sequencer. It creates the editable
 * and read-only row lists, the sequence and manager view models and the sequencer controls, and
 * reuses the sequence's add-row action. The sequencer's running flag is re-announced as
 * SequencerIsRunning.
 */
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class SequencerTabVM : VMBaseCore
    {
        private ISmartHandler<bool> sequencerIsRunning;

        /// <summary>
        /// Every view model works on the manager's current sequence, which follows the selected one.
        /// </summary>
        public SequencerTabVM(ISequenceManager manager, ISequencer2 sequencer)
        {
            SequenceRowsVM = new SequenceRowsVM(manager.Sequence, sequencer);
            SequenceRowsROVM = new SequenceRowsROVM(manager.Sequence, sequencer);
            SequenceManagerVM = new SequenceManagerVM(manager, sequencer);
            SequenceVM = new SequenceVM(manager.Sequence, sequencer);
            SequencerVM = new SequencerVM(sequencer, manager);
            // AddRow holds the action of the sequence that manager.Sequence returns at
            // construction time.
            AddRow = manager.Sequence.AddRow;
            // Kept so that SequencerIsRunning reads the same handler that the fire-change link
            // watches.
            sequencerIsRunning = sequencer.Progress.IsRunning;
            AddFireChange(sequencerIsRunning, () => SequencerIsRunning);
        }

        public bool SequencerIsRunning { get { return sequencerIsRunning.Value; } }

        public SequenceRowsVM SequenceRowsVM { get; private set; }
        public SequenceRowsROVM SequenceRowsROVM { get; private set; }

        public SequenceManagerVM SequenceManagerVM { get; private set; }

        public SequenceVM SequenceVM { get; private set; }

        public SequencerVM SequencerVM { get; private set; }

        public ISmartAction AddRow { get; private set; }
    }
}
