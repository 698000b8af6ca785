/*
 * Settable Wi-Fi entry implementing the read-only IRemoteWifiConnection; the parameterless
 * constructor gives an empty name and no password requirement.
 */
namespace ValsaRex.Core
{
    public class RemoteWifiConnection : IRemoteWifiConnection
    {
        public RemoteWifiConnection()
        {
            Name = string.Empty;
            NeedsPassword = false;
        }

        public RemoteWifiConnection(string name, bool needsPassword)
        {
            Name = name;
            NeedsPassword = needsPassword;
        }

        public string Name { get; set; }

        public bool NeedsPassword { get; set; }
    }
}
