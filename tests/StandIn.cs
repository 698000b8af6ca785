using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ixsalin.Tests.Core;

namespace Ixsalin.Tests
{
    /// <summary>A stand-in program of stubs/ run under Mono, with the lines it writes.</summary>
    sealed class StandIn : IDisposable
    {
        private readonly List<string> lines = new List<string>();

        public StandIn(string program, params string[] args)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), program);
            var info = new ProcessStartInfo("mono", string.Join(" ", new[] { path }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            Process = Process.Start(info);
            Process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            Process.BeginOutputReadLine();
            WaitFor(line => line.StartsWith("listening"));
        }

        public Process Process { get; private set; }

        public string[] Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }

        /// <summary>Waits until the program has written a line that matches, and returns it.</summary>
        public string WaitFor(Func<string, bool> match)
        {
            string found = null;
            Poll.Until(() => (found = Lines.FirstOrDefault(match)) != null, 10);
            return found;
        }

        public void Dispose()
        {
            if (!Process.HasExited)
            {
                Process.Kill();
                Process.WaitForExit(5000);
            }
        }
    }
}
