/*
 * Scan lifecycle values; Idle comes first, so default(NetworkScannerState) is Idle.
 */
namespace ValsaRex.Core
{
    public enum NetworkScannerState
    {
        Idle,
        Scanning,
        Cancelled,
        Complete
    }
}
