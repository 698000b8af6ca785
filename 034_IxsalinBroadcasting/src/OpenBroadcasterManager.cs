using System;
using System.Diagnostics;
using System.IO;

namespace Ixsalin.Broadcasting
{
    public interface IOpenBroadcastManager
    {
        string FileName { set; }
        string FilePath { set; }
        void Start();
        void Stop();
    }

    /// <summary>
    /// Drives the outside broadcasting program: started recording to FilePath\FileName, or streaming to
    /// StreamName, and ended by Stop. IXSALIN_OPEN_BROADCASTER names the program when it is not installed
    /// in its usual place.
    /// </summary>
    public class OpenBroadcasterManager : IOpenBroadcastManager, IBroadcastConnection
    {
        private bool record;
        private Process process;

        public OpenBroadcasterManager(bool record)
        {
            this.record = record;
        }

        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string StreamName { get; set; }

        public bool IsRunning { get { return this.process != null && !this.process.HasExited; } }

        public event EventHandler IsRunningChanged;

        public static string ProgramPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("IXSALIN_OPEN_BROADCASTER") ??
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "obs-studio", "bin", "64bit", "obs64.exe");
            }
        }

        public void Start()
        {
            if (this.IsRunning)
            {
                return;
            }

            var args = this.record
                ? string.Format("--minimize-to-tray --startrecording --recording \"{0}\"", Path.Combine(this.FilePath, this.FileName))
                : string.Format("--minimize-to-tray --startstreaming --stream \"{0}\"", this.StreamName);
            this.process = Process.Start(new ProcessStartInfo(ProgramPath, args) { UseShellExecute = false });
            this.IsRunningChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (this.process == null)
            {
                return;
            }

            if (!this.process.HasExited)
            {
                this.process.Kill();
                this.process.WaitForExit();
            }
            this.process = null;
            this.IsRunningChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
