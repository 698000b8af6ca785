using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class ValsaRexConnectionServer : IxsalinMessageProcessorClassBase
    {
        private IValsaRexConnection connection;

        private RemoteWifiSetupServer wifiSetup;

        public ValsaRexConnectionServer(IValsaRexConnection connection, IIxsalinSocket socket)
            : base(ValsaRexClassID.ValsaRexConnection, socket)
        {
            this.connection = connection;
            wifiSetup = AddClass(new RemoteWifiSetupServer(connection.WifiSetup, socket));
            OnConnectionStateChanged();
            connection.StateChanged += OnConnectionStateChanged;
        }

        protected override void DoShutdown()
        {
            connection.StateChanged -= OnConnectionStateChanged;
            wifiSetup.Shutdown();
        }
        private void OnConnectionStateChanged()
        {
            SendMessage<string, string, ValsaRexConnectionState>(ValsaRexConnectionMessages.StateChanged,
                connection.Name, connection.Host, connection.State);
        }
    }
}
