/*
 * Records a named timing entry that reads a shared Stopwatch and keeps match statistics and the
 * last elapsed value.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;

namespace App.Imaging
{
    public class TimerEntry : ICameraItem
    {
        private string name;

        private MatchStatistics statistics;

        private TimeSpan elapsed;

        private Stopwatch stopwatch;

        private double lastElapsed;

        public TimerEntry(string name, Stopwatch stopwatch)
        {
            this.name = name;

            // The Stopwatch is shared rather than owned; every entry built by PerformanceTimers
            // gets the same one.
            this.stopwatch = stopwatch;

            // Starts at -1, which no real elapsed time can equal, so readers can tell that no
            // reading has been stored.
            this.lastElapsed = -1;

            this.statistics = new MatchStatistics();
        }

        public string Name2
        {
            get
            {
                return this.name;
            }
        }

        public IPixelStats Statistics
        {
            get
            {
                return this.statistics;
            }
        }

        public double LastElapsed
        {
            get
            {
                return this.lastElapsed;
            }
        }
    }
}
