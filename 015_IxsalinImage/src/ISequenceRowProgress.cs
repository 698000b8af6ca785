/*
 * A row's settings as plain values, matching ISequenceRow, plus repeats done and total, a progress
 * object and a SequencerRowProgressStatus handler.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequenceRowProgress
    {
        Boolean On { get; }

        String Filename { get; }

        TimeSpan ExposureTime { get; }

        Int32 Binning { get; }

        Int32 FilterWheel { get; }

        String Script { get; }

        Int32 RepeatsDone { get; }

        Int32 Repeats { get; }

        IProgress Progress { get; }

        ISmartHandler<SequencerRowProgressStatus> Status { get; }
    }
}
