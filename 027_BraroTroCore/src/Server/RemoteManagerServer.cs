using ValsaRex.Core;
using Ixsalin.Core;

namespace BraroTro.Core.Server
{
    public class RemoteManagerServer : IxsalinMessageProcessorClassBase
    {
        public RemoteManagerServer(int id, IRemoteManager remoteManager, IIxsalinSocket socket)
            : base(id, socket)
        {
            this.remoteManager = remoteManager;
            OnStateUpdated();
            remoteManager.StateUpdated += OnStateUpdated;
        }

        protected override void DoShutdown()
        {
            remoteManager.StateUpdated -= OnStateUpdated;
        }
        private IRemoteManager remoteManager;

        private void OnStateUpdated()
        {
            SendMessage(RemoteManagerMessages.StateUpdated, remoteManager.Name, remoteManager.Host, remoteManager.State);
        }
    }
}
