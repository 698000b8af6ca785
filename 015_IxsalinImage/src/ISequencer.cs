/*
 * Sequencer contract with a start/stop toggle, current repeat and row number, overall and per-row
 * state, and a settable scripting switch.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequencer
    {
        ISmartToggle ToggleSequencer { get; }
        ISmartHandler<int> CurrentRepeat { get; }
        ISmartHandler<SequencerState> State { get; }
        ISmartHandler<SequenceRowState> RowState { get; }
        ISmartHandler<int> CurrentRowNumber { get; }
        ISetableSmartHandler<Boolean> AllowScripting { get; }
    }
}
