using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace Ixsalin.Core
{
    /// <summary>
    /// Records exceptions that the suite catches and carries on from. Each report (time, tag,
    /// thread and the full exception text) goes to Trace and, once Init has named the error
    /// folder, is appended to that day's file there. Safe from any thread and never throws.
    /// </summary>
    public static class CrashReporter
    {
        private static readonly object padlock = new object();
        private static string errorDir;
        private static string appDescription;

        /// <summary>
        /// Sets the folder the reports are written to (created when the first report is written).
        /// </summary>
        public static void Init(string dir)
        {
            lock (padlock)
            {
                errorDir = string.IsNullOrEmpty(dir) ? null : dir;
            }
        }

        /// <summary>
        /// The folder given to Init, or null when reports only go to Trace.
        /// </summary>
        public static string ErrorDir
        {
            get
            {
                lock (padlock)
                {
                    return errorDir;
                }
            }
        }

        public static void WriteException(string tag, Exception e)
        {
            try
            {
                string report = MakeReport(tag, e);
                Trace.WriteLine(report);

                lock (padlock)
                {
                    if (errorDir == null)
                    {
                        return;
                    }

                    Directory.CreateDirectory(errorDir);
                    string file = Path.Combine(errorDir, string.Format(CultureInfo.InvariantCulture, "Error_{0:yyyy-MM-dd}.txt", DateTime.Now));
                    File.AppendAllText(file, report, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // Reporting must never become a second failure.
            }
        }

        private static string MakeReport(string tag, Exception e)
        {
            var thread = Thread.CurrentThread;
            var text = new StringBuilder();
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "==================== {0:yyyy-MM-dd HH:mm:ss.fff} ====================", DateTime.Now));
            text.AppendLine("Tag: " + (tag ?? string.Empty));
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "Thread: {0} {1}", thread.ManagedThreadId, thread.Name ?? string.Empty).TrimEnd());
            text.AppendLine("Application: " + GetAppDescription());
            text.AppendLine(e != null ? e.ToString() : "(no exception)");
            text.AppendLine();
            return text.ToString();
        }

        private static string GetAppDescription()
        {
            if (appDescription == null)
            {
                try
                {
                    appDescription = Tools.GetApplicationVersionDescription();
                }
                catch (Exception)
                {
                    appDescription = "unknown";
                }
            }

            return appDescription;
        }
    }
}
