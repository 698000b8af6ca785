/*
 * Lifecycle states of a broadcast, from offline through creating and connecting to live, then
 * stopping.
 */
namespace Ixsalin.Broadcasting
{
    public enum BroadcastStatus
    {
        Offline,
        Creating,
        Connecting,
        Live,
        Stopping
    }
}
