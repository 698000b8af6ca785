/*
 * A setable handler whose writes, from any thread, are held under a lock in a pending slot. They
 * become the committed value only when the timing cycle next runs, which then fires Updated.
 * Readers see a pending value as soon as it is written, while Prev gives the committed value it
 * will replace. ClearValue queues the constructor's value the same way as a write.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ThreadSafeSmartHandler<T> : BaseTimeListener, ISetableSmartHandler<T>
    {
        private T t;
        private T prev;
        private T initValue;
        private bool thread_HasValue;
        private T thread_t;
        private object padlock;

        public ThreadSafeSmartHandler(ITimingHelper timing) : this(timing, default(T)) { }

        public ThreadSafeSmartHandler(ITimingHelper timing, T t) : base(timing)
        {
            this.t = t;
            this.prev = t;
            this.initValue = t;
            this.thread_HasValue = false;
            this.thread_t = default(T);
            padlock = new object();
            AddRepeat(Cycle, "ThreadSafeSmartHandler-Cycle");
        }

        private void Cycle()
        {
            // With nothing pending the cycle returns at once and fires nothing.
            if (!thread_HasValue) { return; }
            lock (padlock)
            {
                // Example: committed 3, then a write of 5. Before the cycle, Value is 5 and Prev
                // is 3; after it, t is 5, prev is 3, and Updated has fired once.
                prev = t;
                t = thread_t;
                thread_HasValue = false;
            }
            FireUpdated();
        }

        private void SetValue(T value)
        {
            lock (padlock)
            {
                thread_t = value;
                // Several writes between two cycles keep only the last one and produce a single
                // Updated.
                thread_HasValue = true;
            }
        }

        public void ClearValue()
        {
            lock (padlock)
            {
                thread_t = initValue;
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
            set
            {
                SetValue(value);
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
