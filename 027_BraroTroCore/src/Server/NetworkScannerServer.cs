using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class NetworkScannerServer : IxsalinMessageProcessorClassBase
    {
        private INetworkScanner networkScanner;
        private ProgressInfoServer progressInfo;
        public NetworkScannerServer(INetworkScanner networkScanner, IIxsalinSocket socket)
            :base(ValsaRexClassID.NetworkScanner, socket)
        {
            this.networkScanner = networkScanner;
            AddSimpleMethod(NetworkScannerMessages.Scan, networkScanner.Scan);
            AddSimpleMethod(NetworkScannerMessages.StopScan, networkScanner.StopScan);
            progressInfo = AddClass(new ProgressInfoServer(ValsaRexClassID.NetworkScannerProgressInfo, networkScanner.ScanProgress, socket));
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
                NetworkScannerMessages.StateChanged, networkScanner.State, networkScanner.Connections);
        }
    }
}
