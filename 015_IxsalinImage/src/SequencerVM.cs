/*
 * Exposes the sequencer's start/stop and pause toggles and a progress summary to the view. Each
 * display property is recomputed from the sequencer on read, and change notifications are raised
 * from the sequencer handlers it depends on.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequencerVM : VMBaseCore
    {
        private ISequenceManager manager;
        private ISequencer2 sequencer;
        public SequencerVM(ISequencer2 sequencer, ISequenceManager manager)
            : base()
        {
            this.manager = manager;
            this.sequencer = sequencer;

            // The toggles are the sequencer's own objects, so pressing them acts on the sequencer
            // directly.
            ToggleSequencer = sequencer.StartStopToggle;
            TogglePause = sequencer.PauseToggle;

            AddFireChange(sequencer.Progress.IsRunning, () => ShowProgress);
            AddFireChange(sequencer.Progress.IsRunning, () => PauseVisible);
            AddFireChange(sequencer.Progress.ProgressPercent, () => Progress);
            // ProgressString uses both the index and the list count, so a change in either must
            // raise it.
            AddFireChange(sequencer.ToDoIndex, () => ProgressString);
            AddFireChange(sequencer.ToDoList, () => ProgressString);
            AddFireChange(sequencer.CurrentState, () => CurrentState);
            
        }

        public ISmartToggle ToggleSequencer { get; private set; }
        public ISmartToggle TogglePause { get; private set; }


        public bool PauseVisible { get { return sequencer.Progress.IsRunning.Value; } }

        public bool ShowProgress { get { return sequencer.Progress.IsRunning.Value; } }

        /// <summary>
        /// The state enum's name is turned into readable words by removing the camel case.
        /// </summary>
        public string CurrentState { get { return sequencer.CurrentState.Value.ToString().RemoveCamelCase(); } }

        /// <summary>
        /// The percent is rounded to the nearest whole number, so 42.6 shows as 43.
        /// </summary>
        public int Progress { get { return Equation.ClosestInt(sequencer.Progress.ProgressPercent.Value); }}
        public string ProgressString { get { return sequencer.ToDoIndex + " / " + sequencer.ToDoList.Count; } }



    }
}
