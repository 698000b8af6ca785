// Stand-in for the ASCOM platform (not a rebuild): own minimal trace logger. While Enabled it
// writes timestamped lines to a text file; an empty file name makes one under ASCOM_LOG_DIR
// (default: Documents/ASCOM/Logs yyyy-MM-dd) named ASCOM.<type>.<time>.txt.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ASCOM.Utilities
{
    public class TraceLogger : IDisposable
    {
        readonly object sync = new object();
        readonly string logFileName;
        readonly string logFileType;
        StreamWriter writer;
        bool lineOpen;

        public TraceLogger(string logFileName, string logFileType)
        {
            this.logFileName = logFileName;
            this.logFileType = logFileType;
        }

        public bool Enabled { get; set; }

        public void LogMessage(string identifier, string message)
        {
            WriteLine(identifier, message);
        }

        public void LogIssue(string identifier, string message)
        {
            WriteLine(identifier, message);
        }

        /// <summary>Starts a line that LogContinue extends and LogFinish ends.</summary>
        public void LogStart(string identifier, string message)
        {
            lock (sync)
            {
                if (!Open()) return;
                EndOpenLine();
                writer.Write(Prefix(identifier) + message);
                lineOpen = true;
            }
        }

        public void LogContinue(string message)
        {
            Append(message, false);
        }

        public void LogFinish(string message)
        {
            Append(message, true);
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (writer == null) return;
                EndOpenLine();
                writer.Dispose();
                writer = null;
            }
        }

        void WriteLine(string identifier, string message)
        {
            lock (sync)
            {
                if (!Open()) return;
                EndOpenLine();
                writer.WriteLine(Prefix(identifier) + message);
            }
        }

        void Append(string message, bool finish)
        {
            lock (sync)
            {
                if (!Open()) return;
                if (!lineOpen) writer.Write(Prefix(""));
                writer.Write(message);
                lineOpen = !finish;
                if (finish) writer.WriteLine();
            }
        }

        void EndOpenLine()
        {
            if (lineOpen) writer.WriteLine();
            lineOpen = false;
        }

        /// <summary>Opens the log file on the first write; false while logging is disabled.</summary>
        bool Open()
        {
            if (!Enabled) return false;
            if (writer != null) return true;
            string path = logFileName;
            if (string.IsNullOrEmpty(path))
            {
                DateTime now = DateTime.Now;
                string folder = Environment.GetEnvironmentVariable("ASCOM_LOG_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                        "ASCOM", "Logs " + now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                }
                path = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "ASCOM.{0}.{1:HHmm.ssfff}.txt", logFileType, now));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            writer = new StreamWriter(path, true, new UTF8Encoding(false)) { AutoFlush = true };
            return true;
        }

        static string Prefix(string identifier)
        {
            return DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + (identifier ?? "").PadRight(25) + " ";
        }
    }
}
