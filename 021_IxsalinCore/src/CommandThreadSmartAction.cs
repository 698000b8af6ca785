/*
 * Wraps an ISmartAction so that Perform is queued onto a command thread, while the wrapped
 * action's CanPerform changes and Invoked events are re-published by Cycle, the repeating callback
 * registered through AddRepeat. The handlers on the wrapped action only record the new state under
 * padlock. Cycle later copies that state out and raises it on this wrapper, so listeners see
 * updates from the timing side rather than from whichever thread changed the action. Shutdown
 * removes the Invoked subscription.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class CommandThreadSmartAction : BaseTimeListener, ISmartAction
    {
        private ICommandThread commandThread;
        private ISmartAction action;
        private SmartHandler<bool> canPerform;
        private bool canPerformChanged;
        private bool canPerformNewValue;
        private bool hasInvoked;
        private object padlock;

        public CommandThreadSmartAction(ITimingHelper timing, ICommandThread commandThread, ISmartAction action)
            : base(timing)
        {
            this.commandThread = commandThread;
            this.action = action;
            // Seeded with the action's current value so CanPerform is correct before the first
            // Cycle runs.
            this.canPerform = new SmartHandler<bool>(action.CanPerform.Value);
            this.canPerformChanged = false;
            this.hasInvoked = false;
            this.padlock = new object();

            action.Invoked += OnActionInvoked;
            AddListen(action.CanPerform, OnCanPerformChanged);
            AddRepeat(Cycle, "ThreadSafeSmartHandler-Cycle");
        }

        protected override void DoShutdown()
        {
            action.Invoked -= OnActionInvoked;
        }

        private void Cycle()
        {
            // The flag is checked without the lock as a cheap test. The value and the reset are
            // then taken together under the lock, so a change that arrives after the copy sets the
            // flag again and is published on the next cycle.
            if (canPerformChanged)
            {
                bool canP;

                lock (padlock)
                {
                    canP = canPerformNewValue;
                    canPerformChanged = false;
                }

                // Assigned outside the lock, so listeners run without holding padlock.
                canPerform.Value = canP;
            }
            if (hasInvoked)
            {
                // Cleared before firing, so several invocations between two cycles collapse into a
                // single Invoked event.
                lock (padlock) { hasInvoked = false; }
                Tools.FireHandler(Invoked);
            }
        }
        private void OnCanPerformChanged()
        {
            lock (padlock)
            {
                canPerformNewValue = action.CanPerform.Value;
                canPerformChanged = true;
            }
        }
        private void OnActionInvoked()
        {
            lock (padlock)
            {
                hasInvoked = true;
            }
        }

        public void Perform()
        {
            // Returns at once; the wrapped action runs later on the command thread.
            commandThread.AddCommand(new StandardCommandThreadCommand(action.Perform));
        }
        public ISmartHandler<bool> CanPerform
        {
            get { return canPerform; }
        }
        public event SimpleHandler Invoked;
    }
}
