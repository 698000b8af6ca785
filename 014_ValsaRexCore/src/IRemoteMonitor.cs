/*
 * Start, stop and shutdown commands for a remote host that can be set, with availability and
 * auto-scan states, each paired with a change event.
 */
using Ixsalin.Core;

namespace ValsaRex.Core
{
    public interface IRemoteMonitor
    {
        string Host { get; set; }

        void Start();
        void Stop();

        void ShutdownRemote(); 

        RemoteMonitorState State { get; }
        event SimpleHandler StateChanged;

        RemoteMonitorAutoScanState AutoScanState { get; }
        event SimpleHandler AutoScanStateChanged;
    }
}
