/*
 * Two-valued auto-scan flag of IRemoteMonitor; NotScanning is the zero default.
 */
namespace ValsaRex.Core
{
    public enum RemoteMonitorAutoScanState
    {
        NotScanning,
        Scanning
    }
}
