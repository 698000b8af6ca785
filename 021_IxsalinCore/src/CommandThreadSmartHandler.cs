/*
 * Wraps a smart handler so that its value changes, whatever thread raises them, reach this
 * object's readers only on the timing cycle. Each wrapper copies the inner handler's value in its
 * constructor. It then records each later change under a lock into a pending slot. On each repeat
 * of the cycle it moves the pending value into the value readers see and fires Updated. The
 * setable variant also accepts writes: it changes its own value at once, queues the write to the
 * inner handler as a command on the command thread, and fires Updated immediately.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// A handler that returns the value of T, picking up changes on the timing cycle
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    public class CommandThreadSmartHandler<T> : BaseTimeListener, ISmartHandler<T>
    {
        private ICommandThread commandThread;
        private ISmartHandler<T> handler;
        /// <summary>
        /// currentValue is what Value returns; newValue and hasNewValue form the pending slot that
        /// OnValueChanged fills and Cycle empties.
        /// </summary>
        private T currentValue;
        private bool hasNewValue;
        private T newValue;
        private object padlock;

        public CommandThreadSmartHandler(ITimingHelper timing, ICommandThread commandThread, ISmartHandler<T> handler) : base(timing)
        {
            this.commandThread = commandThread;
            this.handler = handler;
            this.currentValue = handler.Value;
            this.hasNewValue = false;
            this.padlock = new object();

            AddListen(handler, OnValueChanged, false);
            AddRepeat(Cycle, "ThreadSafeSmartHandler-Cycle");
        }

        private void Cycle()
        {
            // Returning when nothing is pending means Updated fires only on cycles where a change
            // actually arrived.
            if (!hasNewValue) { return; }
            bool result = true;
            lock (padlock)
            {
                // The swap happens under the same lock as OnValueChanged, so the value and the
                // flag change together; a change that arrives after the lock is released stays
                // pending for the next cycle.
                currentValue = newValue;
                hasNewValue = false;
            }
            if (result) { FireUpdated(); }
        }

        private void OnValueChanged()
        {
            lock (padlock)
            {
                // The inner value is read when the notification arrives, so several changes
                // between two cycles collapse into the last one: changes to 1 and then 2 give one
                // Updated with Value 2.
                newValue = handler.Value;
                hasNewValue = true;
            }
        }

        public T Value
        {
            get
            {
                return currentValue;
            }
        }
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// A setable handler that returns the value of T and passes changes to the command thread
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    public class CommandThreadSetableSmartHandler<T> : BaseTimeListener, ISetableSmartHandler<T>
    {
        private ICommandThread commandThread;
        private ISetableSmartHandler<T> handler;
        private T currentValue;
        private bool hasNewValue;
        private T newValue;
        private object padlock;

        public CommandThreadSetableSmartHandler(ITimingHelper timing, ICommandThread commandThread, ISetableSmartHandler<T> handler) : base(timing)
        {
            this.commandThread = commandThread;
            this.handler = handler;
            this.currentValue = handler.Value;
            this.hasNewValue = false;
            this.padlock = new object();

            AddListen(handler, OnValueChanged, false);
            AddRepeat(Cycle, "ThreadSafeSmartHandler-Cycle");
        }

        private void Cycle()
        {
            if (!hasNewValue) { return; }
            bool result = true;
            lock (padlock)
            {
                currentValue = newValue;
                hasNewValue = false;
            }
            if (result) { FireUpdated(); }
        }

        private void OnValueChanged()
        {
            lock (padlock)
            {
                newValue = handler.Value;
                hasNewValue = true;
            }
        }

        private void SetValue(T t)
        {
            // Value returns t straight away, before the queued command has run on the command
            // thread.
            this.currentValue = t;
            // The lambda captures t, so the command writes exactly this value even if further sets
            // follow before it runs.
            commandThread.AddCommand(new StandardCommandThreadCommand(()=>
            {
                handler.Value = t;
            }));
            FireUpdated();
        }

        public void ClearValue()
        {
            // Readers see default(T) at once; any value the inner handler holds after its own
            // clear arrives later through OnValueChanged, if that handler fires Updated.
            currentValue = default(T);
            commandThread.AddCommand(new StandardCommandThreadCommand(handler.ClearValue));
            FireUpdated();
        }

        public T Value
        {
            get
            {
                return currentValue;
            }
            set
            {
                SetValue(value);
            }
        }
    }
}
