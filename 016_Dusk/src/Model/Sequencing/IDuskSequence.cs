using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Model.Sequencing
{
    /// <summary>
    /// An ordered list of exposure rows, with start and between-exposure delays in milliseconds, a
    /// repeat count and a save location.
    /// </summary>
    public interface IDuskSequence
    {
        IArray<DuskSequenceRow> Rows { get; }

        /// <summary>
        /// This is in milliseconds
        /// </summary>
        ISetableSmartHandler<int> DelayBeforeStart { get; }

        /// <summary>
        /// This is in milliseconds
        /// </summary>
        ISetableSmartHandler<int> DelayBetweenExposures { get; }

        ISetableSmartHandler<int> TotalRepeats { get; }
        ISetableSmartHandler<SequenceType> SeqType { get; }

        /// <summary>
        /// The id of the last item deleted
        /// </summary>
        ISetableSmartHandler<int> LastIdDeleted { get; }

        ISetableSmartHandler<string> Name { get; }

        IIxsalinDirectory ImageSaveLocation { get; }

        void AddRow();
        /// <summary>
        /// Adds numRows rows; the filter wheel value is given with the wheel's number of positions.
        /// </summary>
        void AddMultipleRows(int numRows, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions);

        /// <summary>
        /// Rows are addressed by ID, not by list position.
        /// </summary>
        void MoveUp(int id);
        void MoveDown(int id);

        void DeleteRow(int id);

        void SwitchRowOnOff(int id);

        void ClearRows();
    }
}
