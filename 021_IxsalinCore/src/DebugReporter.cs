using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace Ixsalin.Core
{
    /// <summary>
    /// A debug log: once Init has named its folder, each message is appended with a time stamp
    /// and thread id to that day's file there; before that messages go to the debugger output
    /// only. Safe from any thread and never throws.
    /// </summary>
    public static class DebugReporter
    {
        private static readonly object padlock = new object();
        private static string debugDir;

        /// <summary>
        /// Sets the folder the log is written to (created when the first message is written).
        /// </summary>
        public static void Init(string dir)
        {
            lock (padlock)
            {
                debugDir = string.IsNullOrEmpty(dir) ? null : dir;
            }
        }

        public static bool IsInitialised
        {
            get
            {
                lock (padlock)
                {
                    return debugDir != null;
                }
            }
        }

        public static void WriteMessage(string message)
        {
            try
            {
                DateTime now = DateTime.Now;
                string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}",
                    now, Thread.CurrentThread.ManagedThreadId, message ?? string.Empty);
                Debug.WriteLine(line);

                lock (padlock)
                {
                    if (debugDir == null)
                    {
                        return;
                    }

                    Directory.CreateDirectory(debugDir);
                    string file = Path.Combine(debugDir, string.Format(CultureInfo.InvariantCulture, "Debug_{0:yyyy-MM-dd}.txt", now));
                    File.AppendAllText(file, line + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // Logging must never disturb the caller.
            }
        }
    }
}
