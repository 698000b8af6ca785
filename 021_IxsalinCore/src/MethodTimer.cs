/*
 * Collects lap times. The stopwatch starts at construction, and each RecordTime appends a tab and
 * the milliseconds since the previous lap, then restarts the stopwatch; Print records one last
 * lap.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;

namespace Ixsalin.Core
{
    public class MethodTimer
    {
        private Stopwatch sw;
        private StringBuilder times;

        public MethodTimer()
        {
            sw = Stopwatch.StartNew();
            times = new StringBuilder();
        }

        public void RecordTime()
        {
            times.Append(String.Format("\t{0}", sw.ElapsedMilliseconds));
            sw.Restart();
        }

        public void Print(String title)
        {
            RecordTime();
        }
    }
}
