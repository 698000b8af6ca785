/*
 * Keeps the list of saved sequences and tracks which one is selected. The constructor makes sure a
 * Sequences folder exists under the settings directory and loads every XML file in it that parses.
 * If nothing loaded, it adds a default sequence, so the list is not empty after construction.
 * Selection goes through SetSequence, which updates both the holder returned by Sequence and the
 * SelectedSequence handler. Deletion removes a sequence's file, and shutdown saves every sequence.
 */
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
    public class SequenceManager : ArrayBase<ISequence, Sequence>, ISequenceManager
    {
        /// <summary>
        /// Exposed through Sequence and never replaced, only refilled with Set, so code that holds
        /// Sequence keeps the same object across selections.
        /// </summary>
        private SequenceHolder sequence;

        private SmartHandler<ISequence> selectedSequence;

        public ISequence Sequence
        {
            get { return sequence; }
        }

        public ISetableSmartHandler<ISequence> SelectedSequence
        {
            get { return selectedSequence; }
        }

        public ISmartAction AddSequence { get; private set; }

        public ISmartAction DeleteSelectedSequence { get; private set; }

        private string sequenceDir;

        public SequenceManager(string settingsDir)
            : base(null)
        {
            sequenceDir = Path.Combine(settingsDir, "Sequences");
            Tools.CreateDirectory(sequenceDir, false);

            sequence = new SequenceHolder();

            AddSequence = new SmartAction(OnAddSequence);
            DeleteSelectedSequence = new SmartAction(OnDeleteSelectedSequence);

            selectedSequence = new SmartHandler<ISequence>();

            LoadXML();
            if (Count == 0)
                AddSequence.Perform();

            // This listener is registered after loading, and it handles selections made from
            // outside. SetSequenceCheckNull ignores null, so the holder keeps its last sequence
            // when the selection is cleared.
            AddListen(selectedSequence, () => { SetSequenceCheckNull(selectedSequence.Value); });
        }

        protected override void DoShutdown()
        {
            foreach (ISequence item in this)
            {
                item.Save.Perform();
            }
        }

        private void SetSequenceCheckNull(ISequence seq)
        {
            if (seq != null)
                sequence.Set(seq);
        }

        private void OnAddSequence()
        {
            // Names count from the current size: with two sequences, the new one is "Sequence 3".
            // The new sequence is then selected.
            Add(new Sequence(string.Format("Sequence {0}", Count + 1), this.sequenceDir), true);
            SetSequence(Last);
        }

        private void OnDeleteSelectedSequence()
        {
            if (SelectedSequence.Value == null) return;

            // The file name is built from the sequence's name and ID. For example, name "Sequence
            // 1" with ID 7 gives "Sequence 1_7.xml" in the sequences folder.
            Tools.DeleteFile(System.IO.Path.Combine(sequenceDir, SelectedSequence.Value.Name.Value + "_" + SelectedSequence.Value.ID.Value.ToString() + ".xml"));

            // The sequence is matched by ID rather than by reference. If the last sequence was
            // removed, a fresh default is added first, so Last has a sequence to select.
            if (RemoveFirstOrDefault(seq => { return seq.ID.Value == SelectedSequence.Value.ID.Value; }))
            {
                if (Count == 0)
                    AddSequence.Perform();

                SetSequence(Last);
            }
        }

        private void SetSequence(ISequence sequence)
        {
            this.sequence.Set(sequence);
            this.selectedSequence.Value = sequence;
        }

        void LoadXML()
        {
            if (Directory.Exists(this.sequenceDir))
            {
                var files = Directory.GetFiles(this.sequenceDir, "*.xml");
                foreach (var item in files)
                {
                    Sequence seq = new Sequence(this.sequenceDir);
                    // A file that throws while loading is skipped and never added, so one bad file
                    // does not stop the others from loading.
                    try
                    {
                        seq.LoadXML(item);
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                    this.Add(seq, true);
                }

                // The last loaded file becomes the selection. The order is whatever
                // Directory.GetFiles returns.
                if (Count > 0)
                    SetSequence(Last);
            }
        }
    }
}
