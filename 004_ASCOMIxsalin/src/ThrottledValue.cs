/*
 * Caches a value and signals when it is due to be refreshed. UpdateRequired becomes true once the
 * interval after the last write has passed, and every write restarts that interval. Reads are
 * counted between writes, and each write publishes that count as LastCount.
 */
using System;

namespace ASCOM.Ixsalin
{
    internal class ThrottledValue<T>
    {
        T currentValue;
        DateTime nextReadTime = DateTime.MinValue;
        TimeSpan interval = TimeSpan.FromMilliseconds(100);        

        // Housecleaning
        int count = 0;

        public ThrottledValue(int intervalMs, T initialValue)
        {
            interval = TimeSpan.FromMilliseconds(intervalMs);
            currentValue = initialValue;
            Reset();
        }

        internal ThrottledValue(int intervalMs)
        {
            interval = TimeSpan.FromMilliseconds(intervalMs);
            Reset();
        }

        internal bool UpdateRequired
        {
            get
            {
                return DateTime.Now >= nextReadTime;
            }
        }

        internal T Value
        {
            get
            {
                // Housekeeping
                count++;
                return currentValue;
            }
            set
            {
                // Housekeeping
                LastCount = count;
                count = 0;

                currentValue = value;
                // With intervalMs 500, a write at time t keeps UpdateRequired false until t plus
                // 500 ms.
                nextReadTime = DateTime.Now + interval;
            }
        }

        internal void Reset()
        {
            // MinValue makes UpdateRequired true immediately, which forces a refresh at the next
            // check.
            nextReadTime = DateTime.MinValue;

            // Housecleaning
            LastCount = 0;
            count = 0;
        }

        /// <summary>
        /// For tracking purposes.  We can communicate how often this value is used externally.
        /// </summary>
        internal int LastCount { get; private set; }


    }
}
