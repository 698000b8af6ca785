/*
 * Mirrors a remote monitor. Host and state arrive together in one message, and the auto-scan state
 * arrives in a separate message, each with its own event. Start, Stop and ShutdownRemote only send
 * commands and leave the cached values alone. Setting Host is the only path that changes a cached
 * value locally and sends it out.
 */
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
            : base(ValsaRexClassID.RemoteMonitor, socket)
        {
            host = new UpdateVal<string>(String.Empty);
            state = new UpdateVal<RemoteMonitorState>(RemoteMonitorState.NotAvailable);
            autoScanState = new UpdateVal<RemoteMonitorAutoScanState>(RemoteMonitorAutoScanState.NotScanning);
            // Host and state share one message and are read in this order.
            AddUpdateMethod<string, RemoteMonitorState>(
                RemoteMonitorMessages.StateChanged,
                host, state, () => FireHandler(StateChanged));
            AddUpdateMethod(
                RemoteMonitorMessages.AutoScanStateChanged,
                autoScanState, () => FireHandler(AutoScanStateChanged));
        }

        public void Start() { SendMessage(RemoteMonitorMessages.Start); }
        public void Stop() { SendMessage(RemoteMonitorMessages.Stop); }
        public void ShutdownRemote() { SendMessage(RemoteMonitorMessages.ShutdownRemote); }

        private void SetHost(String value)
        {
            // An unchanged host is dropped with no message and no event. Otherwise the new host is
            // cached before sending, and StateChanged fires locally because host belongs to that
            // event's message, even though State itself stays the same.
            if (!host.Set(value)) { return; }
            SendMessage(RemoteMonitorMessages.SetHost, value);
            Tools.FireHandler(StateChanged);
        }
    }
}
