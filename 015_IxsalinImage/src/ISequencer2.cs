/*
 * Sequencer with start/stop and pause toggles, overall and per-row progress, and a current state.
 * Also has a script runner, a to-do list with its current index, and a scripting switch.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequencer2
    {
        ISmartToggle StartStopToggle { get; }
        ISmartToggle PauseToggle { get; }
        IProgress Progress { get; }
        IArray<ISequenceRowProgress> RowProgress {get;}
        ISmartHandler<Sequencer2State> CurrentState { get; }

        IScriptRunner ScriptRunner { get; }

        ISmartHandler<int> ToDoIndex { get; }

        IArray<SequenceRowProgress> ToDoList { get; }

        ISetableSmartHandler<Boolean> AllowScripting { get; }
    }
}
