using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.Server
{
    public class RemoteMonitorServer : IxsalinMessageProcessorClassBase
    {
        private IRemoteMonitor monitor;

        public RemoteMonitorServer(IRemoteMonitor monitor, IIxsalinSocket socket)
            : base(12, socket)
        {
            this.monitor = monitor;
            AddSimpleMethod(201, monitor.Start);
            AddSimpleMethod(202, monitor.Stop);
            AddSimpleMethod(203, monitor.ShutdownRemote);
            AddSimpleMethod<string>(204, host =>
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
            SendMessage<string, RemoteMonitorState>(101, monitor.Host, monitor.State);
        }

        private void OnAutoScanStateChanged()
        {
            SendMessage<RemoteMonitorAutoScanState>(102, monitor.AutoScanState);
        }
    }
}
