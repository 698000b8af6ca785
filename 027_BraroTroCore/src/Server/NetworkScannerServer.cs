using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class NetworkScannerServer : IxsalinMessageProcessorClassBase
    {
        private INetworkScanner networkScanner;
        private ProgressInfoServer progressInfo;
        public NetworkScannerServer(INetworkScanner networkScanner, IIxsalinSocket socket)
            :base(13, socket)
        {
            this.networkScanner = networkScanner;
            AddSimpleMethod(101, networkScanner.Scan);
            AddSimpleMethod(102, networkScanner.StopScan);
            progressInfo = AddClass(new ProgressInfoServer(14, networkScanner.ScanProgress, socket));
            networkScanner.StateChanged += OnNetworkScannerStateChanged;

        }


        protected override void DoShutdown()
        {
            progressInfo.Shutdown();
            networkScanner.StateChanged -= OnNetworkScannerStateChanged;
        }

        private void OnNetworkScannerStateChanged()
        {
            SendMessage<NetworkScannerState, IArray<IValsaRexConnectionInfo>>(
                201, networkScanner.State, networkScanner.Connections);
        }
    }
}
