using System.Diagnostics;
using System.Text;

namespace Ixsalin.Core
{
    /// <summary>
    /// Helper class for Running Processes.
    /// </summary>
    public class ProcessHelper : IProcessHelper
    {
        public ProcessHelper()
        {
            builder = new StringBuilder();
            UseShellExecute = false;
            CreateNoWindow = true;
        }
        public string Run(string file)
        {
            return Run(file, string.Empty);
        }
        public string Run(string file, string args)
        {
            builder.Length = 0;

            // Start the child process.
            using (var proc = new Process
                {
                    StartInfo =
                        {
                            FileName = file,
                            Arguments = args,
                            UseShellExecute = UseShellExecute,
                            RedirectStandardOutput = true,
                            RedirectStandardError = true,
                            CreateNoWindow = CreateNoWindow
                        }
                })
            {
                proc.OutputDataReceived += OnOutputDataReceived;
                proc.ErrorDataReceived += OnOutputDataReceived;

                proc.Start();
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();
                proc.WaitForExit();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Gets the Last results.
        /// </summary>
        /// <value>The results.</value>
        public string Results { get { return builder.ToString(); } }

        /// <summary>
        /// Gets or sets a value indicating whether [use shell execute].
        /// </summary>
        /// <value><c>true</c> if [use shell execute]; otherwise, <c>false</c>.</value>
        public bool UseShellExecute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [create no window].
        /// </summary>
        /// <value><c>true</c> if [create no window]; otherwise, <c>false</c>.</value>
        public bool CreateNoWindow { get; set; }

        #region Private Members
        private StringBuilder builder;
        #endregion

        #region Private UI Helpers
        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                lock (builder)
                {
                    builder.AppendLine(e.Data);
                }
            }
        }

        #endregion
    }
}
