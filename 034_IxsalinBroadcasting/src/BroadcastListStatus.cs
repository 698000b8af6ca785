/*
 * States a broadcast list can be in: offline, loading, or loaded.
 */
namespace Ixsalin.Broadcasting
{
    public enum BroadcastListStatus
    {
        Offline,
        Loading,
        Loaded
    }
}
