/*
 * Extends the name-and-host details with a Set/NotSet state, its change event and a Wi-Fi setup.
 */
using Ixsalin.Core;

namespace ValsaRex.Core
{
    public interface IValsaRexConnection : IValsaRexConnectionDetails
    {
        ValsaRexConnectionState State { get; }
        event SimpleHandler StateChanged;

        IRemoteWifiSetup WifiSetup { get; }
    }
}
