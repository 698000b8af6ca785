/*
 * Stands in for whichever ISequence is current, so views can bind to one object that stays the
 * same while the sequence behind it changes. Each member is a holder that Set points at the
 * matching member of the given sequence. Passing null, or calling Clear, empties every holder and
 * drops the reference. Until Set is called, the holders keep their constructor defaults: a
 * Sequential type, Light exposure mode and null strings.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class SequenceHolder : ISequence
    {
        SmartHandlerHolder<Guid> id;
        SmartSettableHandlerHolder<string> name;
        SmartRangeTimeSpanHolder delayBeforeStart;
        SmartRangeTimeSpanHolder delayBetweenExposures;
        SmartRangeIntHolder totalRepeats;
        SmartSettableHandlerHolder<SequenceType> seqType;
        SmartSettableHandlerHolder<SequenceExposureMode> exposureMode;
        IxsalinDirectoryHolder imageSaveLocation;
        SmartSettableHandlerHolder<string> defaultImageName;
        SimpleArrayHolder<ISequenceRow> rows;
        SmartSettableHandlerHolder<ISequenceRow> selectedRow;
        SmartActionHolder addRow;
        SmartActionHolder deleteSelectedRow;
        SmartActionHolder clearRows;
        SmartActionHolder moveSelectedRowUp;
        SmartActionHolder moveSelectedRowDown;
        SmartActionHolder save;

        /// <summary>
        /// The sequence being forwarded to, or null when nothing is set.
        /// </summary>
        ISequence sequence;

        public SequenceHolder()
        {
            id = new SmartHandlerHolder<Guid>();
            name = new SmartSettableHandlerHolder<string>(null);
            delayBeforeStart = new SmartRangeTimeSpanHolder();
            delayBetweenExposures = new SmartRangeTimeSpanHolder();
            totalRepeats = new SmartRangeIntHolder();
            seqType = new SmartSettableHandlerHolder<SequenceType>(SequenceType.Sequential);
            exposureMode = new SmartSettableHandlerHolder<SequenceExposureMode>(SequenceExposureMode.Light);
            imageSaveLocation = new IxsalinDirectoryHolder();
            defaultImageName = new SmartSettableHandlerHolder<string>(null);
            rows = new SimpleArrayHolder<ISequenceRow>();
            selectedRow = new SmartSettableHandlerHolder<ISequenceRow>();
            addRow = new SmartActionHolder();
            deleteSelectedRow = new SmartActionHolder();
            clearRows = new SmartActionHolder();
            moveSelectedRowUp = new SmartActionHolder();
            moveSelectedRowDown = new SmartActionHolder();
            save = new SmartActionHolder();
        }

        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// Null clears every holder, so bindings show empty values and actions have no target.
        /// Otherwise every holder is re-pointed at the new sequence's own handlers, ranges, rows
        /// and actions, so later edits go straight to that sequence.
        /// </summary>
        public void Set(ISequence sequence)
        {
            if (sequence == null)
            {
                this.sequence = null;
                id.Clear();
                name.Clear();
                delayBeforeStart.Clear();
                delayBetweenExposures.Clear();
                totalRepeats.Clear();
                seqType.Clear();
                imageSaveLocation.Clear();
                defaultImageName.Clear();
                rows.Clear();
                selectedRow.Clear();
                addRow.Clear();
                exposureMode.Clear();
                deleteSelectedRow.Clear();
                clearRows.Clear();
                moveSelectedRowUp.Clear();
                moveSelectedRowDown.Clear();
                save.Clear();
            }
            else
            {
                this.sequence = sequence;
                id.SetHandler(sequence.ID);
                name.SetHandler(sequence.Name);
                delayBeforeStart.SetFrom(sequence.DelayBeforeStart);
                delayBetweenExposures.SetFrom(sequence.DelayBetweenExposures);
                totalRepeats.SetFrom(sequence.TotalRepeats);
                seqType.SetHandler(sequence.SeqType);
                imageSaveLocation.Set(sequence.ImageSaveLocation);
                defaultImageName.SetHandler(sequence.DefaultImageName);
                rows.SetFrom(sequence.Rows);
                selectedRow.SetHandler(sequence.SelectedRow);
                addRow.SetAction(sequence.AddRow);
                exposureMode.SetHandler(sequence.ExposureMode);
                deleteSelectedRow.SetAction(sequence.DeleteSelectedRow);
                clearRows.SetAction(sequence.ClearRows);
                moveSelectedRowUp.SetAction(sequence.MoveSelectedRowUp);
                moveSelectedRowDown.SetAction(sequence.MoveSelectedRowDown);
                save.SetAction(sequence.Save);
            }
        }

        /// <summary>
        /// Gives back the sequence currently being forwarded to, or null after Clear.
        /// </summary>
        public ISequence Value { get { return sequence; } }
        public ISmartHandler<Guid> ID { get { return id; } }
        public ISetableSmartHandler<string> Name { get { return name; } }
        public ISmartRangeTimeSpan DelayBeforeStart { get { return delayBeforeStart; } }
        public ISmartRangeTimeSpan DelayBetweenExposures { get { return delayBetweenExposures; } }
        public ISmartRangeInt TotalRepeats { get { return totalRepeats; } }
        public ISetableSmartHandler<SequenceType> SeqType { get { return seqType; } }
        public ISetableSmartHandler<SequenceExposureMode> ExposureMode { get { return exposureMode; } }
        public IIxsalinDirectory ImageSaveLocation { get { return imageSaveLocation; } }
        public ISetableSmartHandler<string> DefaultImageName { get { return defaultImageName; } }
        public IArray<ISequenceRow> Rows { get { return rows; } }
        public ISetableSmartHandler<ISequenceRow> SelectedRow { get { return selectedRow; } }
        public ISmartAction AddRow { get { return addRow; } }
        public ISmartAction DeleteSelectedRow { get { return deleteSelectedRow; } }
        public ISmartAction ClearRows { get { return clearRows; } }
        public ISmartAction MoveSelectedRowUp { get { return moveSelectedRowUp; } }
        public ISmartAction MoveSelectedRowDown { get { return moveSelectedRowDown; } }
        public ISmartAction Save { get { return save; } }
    }
}
