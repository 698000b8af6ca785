/*
 * Keeps a list of sequences with one current sequence, offers actions for common edits, and has
 * methods to create, select, delete, clear and fill sequences.
 */
using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
    public interface IDuskSequenceManager
    {
        /// <summary>
        /// Read-only from outside; SetCurrentSequence selects it by a string.
        /// </summary>
        ISmartHandler<DuskSequenceHolder> CurrentSequence { get; }

        ISmartAction AddRowAction { get; }
        ISmartAction SaveSequenceAction { get; }
        ISmartAction SetImageSaveLocationAction { get; }
        ISmartAction SetDefaultSequenceAction { get; }
        ISmartAction ClearRowsAction { get; }
        ISmartAction NewSequenceAction { get; }

        IArray<DuskSequence> Sequences { get; }

        DuskSequence LastSequence { get; set; }

        void DeleteSequence(DuskSequence seq);
        void DeleteCurrentSequence();

        IDuskSequence CreateNewSequence(string name = "");
        void ClearRows();

        void SetCurrentSequence(string sequence);

        /// <summary>
        /// Takes the same arguments as IDuskSequence.AddMultipleRows.
        /// </summary>
        void AddMultipleRows(int numRows, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions);
    }
}
