/*
 * Search, Ethernet, Wi-Fi and resend commands for a remote's network setup, with its progress
 * state and change event, the connected network's name and IP address, and a list of Wi-Fi
 * connections.
 */
using Ixsalin.Core;

namespace ValsaRex.Core
{
    public interface IRemoteWifiSetup
    {
        RemoteWifiSetupState State { get; }
        event SimpleHandler StateChanged;

        string ConnectedWifiName { get;  }

        string ConnectedWifiIPAddress { get; }

        void Search();

        void SetToEthernet();

        void SetWifiNoPassword(string name);

        void SetWifiWithPassword(string name, string password);

        void Resend();
       

        IArray<IRemoteWifiConnection> WifiConnections { get;  }
    }
}
