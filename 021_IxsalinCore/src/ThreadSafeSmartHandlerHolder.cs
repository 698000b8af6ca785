/*
 * A read-only handler that mirrors a swappable inner handler, holding its changes in a pending
 * slot until the timing cycle commits them and fires Updated. SetHandler subscribes to the new
 * handler and copies its value straight into the committed value under the lock. This drops any
 * pending change and fires nothing. With no handler, the committed value falls back to the default
 * given at construction. Reads show a pending value first, and Prev shows the value it would
 * replace.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ThreadSafeSmartHandlerHolder<T> : BaseTimeListener, ISmartHandler<T>
    {
        T t;
        T prev;
        T defaultValue;
        ISmartHandler<T> handler;
        private bool thread_HasValue;
        private T thread_t;
        private object padlock;

        public ThreadSafeSmartHandlerHolder(ITimingHelper timing = null, ISmartHandler<T> handler = null) : this(timing, default(T), handler) { }

        /// <summary>
        /// This overload passes a null timing, so no cycle is registered.
        /// </summary>
        public ThreadSafeSmartHandlerHolder(T defaultValue, ISmartHandler<T> handler = null) : this(null, defaultValue, handler) { }

        public ThreadSafeSmartHandlerHolder(ITimingHelper timing, T defaultValue, ISmartHandler<T> handler = null) : base(timing)
        {
            this.defaultValue = defaultValue;
            this.t = defaultValue;
            this.prev = defaultValue;
            this.thread_HasValue = false;
            this.thread_t = default(T);
            // The lock object has to exist before SetHandler runs on the next line, because
            // SetHandler locks on it.
            padlock = new object();
            SetHandler(handler);
            // Without timing no cycle runs: inner changes still show through Value from the
            // pending slot, but they are never committed and no Updated fires for them.
            if (timing != null)
            {
                AddRepeat(Cycle, "ThreadSafeSmartHandler-Cycle");
            }
        }

        private void Cycle()
        {
            if(!thread_HasValue){return;}
            
            lock(padlock)
            {
                prev = t;
                t = thread_t;
                thread_HasValue = false;
            }
            FireUpdated();
        }

        public void Clear()
        {
            SetHandler(null);
        }

        public void SetHandler(ISmartHandler<T> toSet)
        {
            lock(padlock)
            {
                // Unhooking the old handler stops its later changes from reaching this holder.
                if(handler != null) {handler.Updated -= OnHandlerValueUpdated;}

                handler = toSet;

                if(handler != null)
                {
                    handler.Updated += OnHandlerValueUpdated;
                    // prev keeps the value being replaced, so Prev reports the old handler's
                    // committed value after a swap.
                    prev = t;
                    t = handler.Value;
                    // Clearing the flag discards a change queued from the previous handler, so it
                    // cannot overwrite the new handler's value at the next cycle.
                    thread_HasValue = false;
                }
                else
                {
                    handler = null;
                    prev = t;
                    t = defaultValue;
                    thread_HasValue = false;
                }
            }
        }

        private void OnHandlerValueUpdated()
        {
            bool hasChanged = false;
            // defaultValue is only a placeholder here; it is not passed on unless a handler was
            // present.
            T val = defaultValue;

            lock(padlock)
            {
                // The check and the read share the lock, so SetHandler cannot swap the handler in
                // between. A notification arriving after Clear finds no handler and is ignored.
                if(handler != null)
                {
                    hasChanged = true;
                    val = handler.Value;
                }
            }

            if (hasChanged) { SetValue(val); }
        }

        private void SetValue(T value)
        {
            lock(padlock)
            {
                // Only the latest inner value is kept; changes to 1 and then 2 before a cycle
                // commit 2 with one Updated.
                thread_t = value;
                thread_HasValue = true;
            }
        }

        public override string ToString()
        {
            if (thread_HasValue)
            {
                lock (padlock) { return thread_t == null ? string.Empty : Tools.RemoveCamelCase(thread_t.ToString()); }
            }
            lock (padlock) { return t == null ? string.Empty : Tools.RemoveCamelCase(t.ToString()); }
        }

        public T Value
        {
            get
            {
                if (thread_HasValue)
                {
                    lock (padlock) { return thread_t; }
                }
                lock (padlock) { return t; }
            }
        }

        public T Prev
        {
            get
            {
                if (thread_HasValue)
                {
                    lock (padlock) { return t; }
                }
                lock (padlock) { return prev; }
            }
        }
    }
}
