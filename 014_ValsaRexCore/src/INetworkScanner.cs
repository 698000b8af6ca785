/*
 * Contract for a scan that can be started and stopped, with its progress, its state with a change
 * event, and a connection list.
 */
using Ixsalin.Core;

namespace ValsaRex.Core
{
    public interface INetworkScanner
    {
        void Scan();
        void StopScan();

        IProgressInfo ScanProgress { get; }
        NetworkScannerState State { get;  }
        event SimpleHandler StateChanged;

        IArray<IValsaRexConnectionInfo> Connections { get;  }
    }
}
