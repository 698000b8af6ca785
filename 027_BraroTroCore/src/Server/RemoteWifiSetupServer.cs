using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class RemoteWifiSetupServer : IxsalinMessageProcessorClassBase
    {
        private IRemoteWifiSetup wifiSetup;

        public RemoteWifiSetupServer(IRemoteWifiSetup wifiSetup, IIxsalinSocket socket)
            : base(ValsaRexClassID.ValsaRexConnectionRemoteWifiSetup, socket)
        {
            this.wifiSetup = wifiSetup;
            AddSimpleMethod(RemoteWifiSetupMessages.Search, wifiSetup.Search);
            AddSimpleMethod(RemoteWifiSetupMessages.SetToEthernet, wifiSetup.SetToEthernet);
            AddSimpleMethod<string>(RemoteWifiSetupMessages.SetWifiNoPassword, wifiSetup.SetWifiNoPassword);
            AddSimpleMethod<string, string>(RemoteWifiSetupMessages.SetWifiWithPassword, wifiSetup.SetWifiWithPassword);
            AddSimpleMethod(RemoteWifiSetupMessages.Resend, wifiSetup.Resend);
            OnWifiSetupStateChanged();
            wifiSetup.StateChanged += OnWifiSetupStateChanged;
        }

        protected override void DoShutdown()
        {
            wifiSetup.StateChanged -= OnWifiSetupStateChanged;
        }

        private void OnWifiSetupStateChanged()
        {
            SendMessage(RemoteWifiSetupMessages.StateChanged, wifiSetup.State, wifiSetup.ConnectedWifiName, wifiSetup.ConnectedWifiIPAddress, wifiSetup.WifiConnections);
        }
    }
}
