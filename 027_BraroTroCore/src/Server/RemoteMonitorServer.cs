using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class RemoteMonitorServer : IxsalinMessageProcessorClassBase
    {
        private IRemoteMonitor monitor;

        public RemoteMonitorServer(IRemoteMonitor monitor, IIxsalinSocket socket)
            : base(ValsaRexClassID.RemoteMonitor, socket)
        {
            this.monitor = monitor;
            AddSimpleMethod(RemoteMonitorMessages.Start, monitor.Start);
            AddSimpleMethod(RemoteMonitorMessages.Stop, monitor.Stop);
            AddSimpleMethod(RemoteMonitorMessages.ShutdownRemote, monitor.ShutdownRemote);
            AddSimpleMethod<string>(RemoteMonitorMessages.SetHost, host =>
            {
                monitor.Host = host;
            });
            OnStateChanged();
            monitor.StateChanged += OnStateChanged;
            monitor.AutoScanStateChanged += OnAutoScanStateChanged;
        }


        protected override void DoShutdown()
        {
            monitor.StateChanged -= OnStateChanged;
            monitor.AutoScanStateChanged -= OnAutoScanStateChanged;
        }

        private void OnStateChanged()
        {
            SendMessage<string, RemoteMonitorState>(RemoteMonitorMessages.StateChanged, monitor.Host, monitor.State);
        }

        private void OnAutoScanStateChanged()
        {
            SendMessage<RemoteMonitorAutoScanState>(RemoteMonitorMessages.AutoScanStateChanged, monitor.AutoScanState);
        }
    }
}
