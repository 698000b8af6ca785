/*
 * Lists the four display modes of the network scan page.
 */
namespace ValsaRex.VM
{
    public enum ScanNetworkPageMode
    {
        Scanning,
        NoConnections,
        WifiOnly,
        MultipleConnections
    }
}
