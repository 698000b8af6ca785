/*
 * Mirrors one remote connection. Its name, host and state update together from a single
 * StateChanged message, which raises StateChanged. It also owns two child proxies on the same
 * socket, the Wi-Fi setup and the remote manager, registered through AddClass and exposed through
 * interfaces. DoShutdown shuts down both children. The one object serves as both
 * IValsaRexConnection and IValsaRexConnectionDetails.
 */
using System;
using Ixsalin.Core;
using ValsaRex.Core;

namespace ValsaRex.Proxy
{
    public class ValsaRexConnectionProxy : IxsalinMessageProcessorClassBase, IValsaRexConnection, IValsaRexConnectionDetails
    {
        private readonly UpdateVal<String> name;
        private readonly UpdateVal<String> host;
        private readonly UpdateVal<ValsaRexConnectionState> state;
        private readonly RemoteWifiSetupProxy wifiSetup;
        private readonly RemoteManagerProxy remoteManager;

        public event SimpleHandler StateChanged;

        public String Name { get { return name; } }
        public String Host { get { return host; } }
        public ValsaRexConnectionState State { get { return state; } }
        public IRemoteWifiSetup WifiSetup { get { return wifiSetup; } }
        public IRemoteManager RemoteManager { get { return remoteManager; } }

        public ValsaRexConnectionProxy(IIxsalinSocket socket)
            : base(ValsaRexClassID.ValsaRexConnection, socket)
        {
            name = new UpdateVal<String>(String.Empty);
            host = new UpdateVal<string>(String.Empty);
            // The state stays NotSet until the first StateChanged message arrives.
            state = new UpdateVal<ValsaRexConnectionState>(ValsaRexConnectionState.NotSet);

            AddUpdateMethod<string, string, ValsaRexConnectionState>(
                ValsaRexConnectionMessages.StateChanged,
                name, host, state,
                () => FireHandler(StateChanged));

            // The Wi-Fi child uses a fixed class id inside its own constructor, while the manager
            // gets its id passed in here.
            wifiSetup = AddClass(new RemoteWifiSetupProxy(socket));
            remoteManager = AddClass(new RemoteManagerProxy(ValsaRexClassID.ValsaRexConnectionRemoteManager, socket));
        }

        protected override void DoShutdown()
        {
            wifiSetup.Shutdown();
            remoteManager.Shutdown();
        }
    }
}
