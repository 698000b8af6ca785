/*
 * View model for the sequence list. It copies the manager's sequences into an ObservableCollection
 * and rebuilds it whenever the manager changes. Add and Delete are passed on to the manager and
 * are allowed only while the sequencer is not running. SelectedSequence reads and writes the
 * manager's selection directly.
 */
using Ixsalin.Core;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixsalin.Image
{
    public class SequenceManagerVM : VMBaseCore
    {
        ISequenceManager manager;

        public SequenceManagerVM(ISequenceManager manager, ISequencer2 sequencer)
            : base(null)
        {
            this.manager = manager;
            Sequences = new ObservableCollection<ISequence>();

            AddListen(manager, UpdateSequences, true);

            canEdit = new SmartHandler<bool>(true);
            // Editing is locked while a sequence run is in progress.
            AddListen(sequencer.Progress.IsRunning, b => canEdit.Value = !b);
            AddFireChange<bool>(canEdit, () => CanEdit);
            AddSequence = new SmartAction(OnAdd, canEdit);
            Delete = new SmartAction(OnDelete, canEdit);
            AddFireChange(manager.SelectedSequence, () => SelectedSequence);
        }

        private void UpdateSequences()
        {
            // Rebuilt from scratch on each change; when the list is not empty, the last sequence
            // becomes selected.
            Sequences.Clear();
            foreach (var seq in manager)
            {
                Sequences.Add(seq);
            }

            if (Sequences.Count > 0)
                SelectedSequence = Sequences.Last();
        }

        private void OnAdd()
        {
            manager.AddSequence.Perform();
        }

        private void OnDelete()
        {
            manager.DeleteSelectedSequence.Perform();
        }

        SmartHandler<bool> canEdit;
        public bool CanEdit { get { return canEdit.Value; } }
        public ObservableCollection<ISequence> Sequences { get; private set; }

        public ISequence SelectedSequence
        {
            get { return manager.SelectedSequence.Value; }
            set { manager.SelectedSequence.Value = value; }
        }

        public ISmartAction AddSequence { get; private set; }
        public ISmartAction Delete { get; private set; }
    }
}
