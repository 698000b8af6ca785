using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class RemoteWifiSetupServer : IxsalinMessageProcessorClassBase
    {
        private IRemoteWifiSetup wifiSetup;

        public RemoteWifiSetupServer(IRemoteWifiSetup wifiSetup, IIxsalinSocket socket)
            : base(17, socket)
        {
            this.wifiSetup = wifiSetup;
            AddSimpleMethod(101, wifiSetup.Search);
            AddSimpleMethod(102, wifiSetup.SetToEthernet);
            AddSimpleMethod<string>(103, wifiSetup.SetWifiNoPassword);
            AddSimpleMethod<string, string>(104, wifiSetup.SetWifiWithPassword);
            AddSimpleMethod(105, wifiSetup.Resend);
            OnWifiSetupStateChanged();
            wifiSetup.StateChanged += OnWifiSetupStateChanged;
        }

        protected override void DoShutdown()
        {
            wifiSetup.StateChanged -= OnWifiSetupStateChanged;
        }

        private void OnWifiSetupStateChanged()
        {
            SendMessage(201, wifiSetup.State, wifiSetup.ConnectedWifiName, wifiSetup.ConnectedWifiIPAddress, wifiSetup.WifiConnections);
        }
    }
}
