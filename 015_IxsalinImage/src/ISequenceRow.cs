/*
 * One sequence row: a settable on flag, filename and script, range-bound exposure time, binning
 * and filter wheel value, and a read-only Guid.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequenceRow
    {
        ISmartHandler<Guid> ID { get; }

        ISetableSmartHandler<Boolean> On { get; }
        ISetableSmartHandler<String> Filename { get; }

        ISmartRangeTimeSpan ExposureTime { get; }

        ISmartRangeInt Binning { get; }

        ISmartRangeInt FilterWheel { get; }

        ISetableSmartHandler<String> Script { get; }
    }
}
