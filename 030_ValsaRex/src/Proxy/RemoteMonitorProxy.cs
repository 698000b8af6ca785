using System;
using Ixsalin.Core;
using ValsaRex.Core;

namespace ValsaRex.Proxy
{
    public class RemoteMonitorProxy : IxsalinMessageProcessorClassBase, IRemoteMonitor
    {
        private readonly UpdateVal<String> host;
        private readonly UpdateVal<RemoteMonitorState> state;
        private readonly UpdateVal<RemoteMonitorAutoScanState> autoScanState;

        public event SimpleHandler StateChanged;
        public event SimpleHandler AutoScanStateChanged;


        public String Host { 
            get { return host; }
            set { SetHost(value); }
        }

        public RemoteMonitorState State { get { return state; } }
        public RemoteMonitorAutoScanState AutoScanState { get { return autoScanState; } }


        public RemoteMonitorProxy(IIxsalinSocket socket)
            : base(12, socket)
        {
            host = new UpdateVal<string>(String.Empty);
            state = new UpdateVal<RemoteMonitorState>(RemoteMonitorState.NotAvailable);
            autoScanState = new UpdateVal<RemoteMonitorAutoScanState>(RemoteMonitorAutoScanState.NotScanning);
            AddUpdateMethod<string, RemoteMonitorState>(
                101,
                host, state, () => FireHandler(StateChanged));
            AddUpdateMethod(
                102,
                autoScanState, () => FireHandler(AutoScanStateChanged));
        }

        public void Start() { SendMessage(201); }
        public void Stop() { SendMessage(202); }
        public void ShutdownRemote() { SendMessage(203); }

        private void SetHost(String value)
        {
            if (!host.Set(value)) { return; }
            SendMessage(204, value);
            Tools.FireHandler(StateChanged);
        }
    }
}
