/*
 * Client-side mirror of a network scanner on the other end of a socket. Scan and StopScan update
 * the cached state and the child progress proxy first, then send the command. Incoming
 * StateChanged messages overwrite the state, replace the whole connection list and raise
 * StateChanged. The progress proxy is registered through AddClass in the constructor and shut down
 * in DoShutdown.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;
using ValsaRex.Core;

namespace ValsaRex.Proxy
{
    public class NetworkScannerProxy : IxsalinMessageProcessorClassBase, INetworkScanner
    {
        public event SimpleHandler StateChanged;

        private NetworkScannerState state;
        private readonly SimpleArray<IValsaRexConnectionInfo> connections; 

        public NetworkScannerState State { get { return state; } }
        public IArray<IValsaRexConnectionInfo> Connections { get { return connections; } }
        public IProgressInfo ScanProgress { get { return progressInfo; } }

        private readonly ProgressInfoProxy progressInfo;

        public NetworkScannerProxy(IIxsalinSocket socket)
            : base(ValsaRexClassID.NetworkScanner, socket)
        {
            state = NetworkScannerState.Idle;
            connections = new SimpleArray<IValsaRexConnectionInfo>();
            // The progress child gets its own class id but shares this socket, and it is exposed
            // through ScanProgress.
            progressInfo = AddClass(new ProgressInfoProxy(ValsaRexClassID.NetworkScannerProgressInfo, socket));
            AddMethod(NetworkScannerMessages.StateChanged, OnStateChanged);
        }

        protected override void DoShutdown() { progressInfo.Shutdown(); }

        public void Scan()
        {
            // State and progress change before the message is sent, so readers see Scanning at
            // once. The next incoming state message overwrites this value.
            Tools.UpdateStruct(ref state, NetworkScannerState.Scanning, StateChanged);
            progressInfo.Start();
            SendMessage(NetworkScannerMessages.Scan);
        }

        public void StopScan()
        {
            Tools.UpdateStruct(ref state, NetworkScannerState.Idle, StateChanged);
            progressInfo.Stop();
            SendMessage(NetworkScannerMessages.StopScan);
        }

        private Boolean OnStateChanged(IIxsalinMessage message)
        {
            Int32 index = 0;
            // The payload order is fixed: the state first, then the connection array. The shared
            // index moves forward across both reads, so reordering them breaks decoding.
            state = IxsalinMessageHelper.Read<NetworkScannerState>(message, ref index);
            IArray<ValsaRexConnectionInfo> list = IxsalinMessageHelper.ReadArray<ValsaRexConnectionInfo>(message, ref index);
            // The list is replaced, not merged, so an empty array leaves Connections empty.
            this.connections.Clear();
            this.connections.AddRange(list, true);
            Tools.FireHandler(StateChanged);
            return true;
        }
    }
}
