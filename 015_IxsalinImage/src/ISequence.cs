/*
 * Editable imaging sequence. It holds its identity and name, start and between-exposure delays,
 * repeat count, and sequence type (Sequential or Grouped). It also holds the Light or Dark
 * exposure mode, save location and default image name. The row list comes with a settable selected
 * row and actions to add, delete, clear, reorder and save.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequence
    {
        ISmartHandler<Guid> ID { get; }
        ISetableSmartHandler<String> Name { get; }
        ISmartRangeTimeSpan DelayBeforeStart { get; }
        ISmartRangeTimeSpan DelayBetweenExposures { get; }
        ISmartRangeInt TotalRepeats { get; }
        ISetableSmartHandler<SequenceType> SeqType { get; }
        ISetableSmartHandler<SequenceExposureMode> ExposureMode { get; }
        IIxsalinDirectory ImageSaveLocation { get; }
        ISetableSmartHandler<String> DefaultImageName { get; }

        ISmartAction Save{get;}

        IArray<ISequenceRow> Rows {get;}
        ISetableSmartHandler<ISequenceRow> SelectedRow{get;}

        ISmartAction AddRow {get;}
        ISmartAction DeleteSelectedRow {  get;}
        ISmartAction ClearRows { get; }
        ISmartAction MoveSelectedRowUp {  get;}
        ISmartAction MoveSelectedRowDown { get; }
    }
}
