/*
 * Read-only Wi-Fi network entry: a name and a flag for whether it needs a password.
 */
namespace ValsaRex.Core
{
    public interface IRemoteWifiConnection
    {
        string Name { get; }

        bool NeedsPassword { get; }
    }
}
