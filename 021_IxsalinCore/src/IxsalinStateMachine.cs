/*
 * Drives a state machine from a repeating timer. On each cycle, while running and not paused, it
 * asks the subclass's Update for the next state. Only when that state differs from the current one
 * does it store it and run every callback registered for it, in registration order. Start seeds
 * the state with one Update call, Stop halts cycling, and WaitFor holds off later Update calls
 * until a time measured by the timing helper.
 */
using System;

namespace Ixsalin.Core
{
    public abstract class IxsalinStateMachine<T> : BaseTimeListener
        where T : struct, IConvertible
    {
        ITimingHelper timing;
        bool isRunning;

        SimpleArray<Callback> callbacks;
        class Callback
        {
            public Callback(T state, Action action)
            {
                this.State = state;
                this.Action = action;
            }

            public T State
            {
                get;
                private set;
            }

            public Action Action
            {
                get;
                private set;
            }
        }

        DateTime endWaitTime;
        bool isWaiting;
        SmartHandler<T> currentState;

        protected IxsalinStateMachine(ITimingHelper timing, string name) :
            base (timing)
        {
            this.timing = timing;
            this.isRunning = false;
            this.isWaiting = false;
            this.currentState = new SmartHandler<T>();

            callbacks = new SimpleArray<Callback>();

            AddRepeat(Cycle, string.Format("{0}-Cycle", name));
        }

        void Cycle()
        {
            if (!isRunning)
            {
                return;
            }

            // Check if should be waiting.
            if (isWaiting)
            {
                // Once the wait time is reached, the flag clears and Update runs in this same
                // cycle.
                if (timing.GetTime() < endWaitTime)
                {
                    return;
                }

                isWaiting = false;
            }

            var newState = Update(currentState);
            // Returning the same state does nothing, so callbacks fire only on transitions; e.g.
            // Idle to Busy runs the Busy callbacks once, not on every cycle.
            if (newState.Equals((T)currentState))
            {
                return;
            }

            currentState.Value = newState;

            foreach (var callback in callbacks)
            {
                if (newState.Equals(callback.State))
                {
                    callback.Action();
                }
            }
        }

        protected abstract T Update(T state);

        protected void Start(T state)
        {
            isRunning = true;
            // Update runs immediately on the given state, and callbacks are not run for this first
            // result.
            currentState.Value = Update(state);
        }

        public void Stop()
        {
            isRunning = false;

            OnStop();
        }

        protected virtual void OnStop()
        {
        }

        public void AddCallback(T t, Action action)
        {
            callbacks.Add(new Callback(t, action));
        }

        protected void WaitFor(TimeSpan time)
        {
            isWaiting = true;
            endWaitTime = timing.GetTime() + time;
        }

        public ISmartHandler<T> CurrentState
        {
            get { return currentState; }
        }
    }
}
