/*
 * Read-only mirror of a remote manager's name, host and state. It sends no commands and only
 * receives updates. One StateUpdated message carries all three values in that order and raises a
 * single StateUpdated event. Its owner passes in the class id, so several instances can exist on
 * one socket.
 */
using System;
using Ixsalin.Core;
using ValsaRex.Core;

namespace ValsaRex.Proxy
{
    public class RemoteManagerProxy : IxsalinMessageProcessorClassBase, IRemoteManager
    {
        private readonly UpdateVal<String> name;
        private readonly UpdateVal<String> host;
        private readonly UpdateVal<RemoteManagerState> state;

        public event SimpleHandler StateUpdated;

        public String Name { get { return name; } }
        public String Host { get { return host; } }
        public RemoteManagerState State { get { return state; } }

        public RemoteManagerProxy(Int32 id, IIxsalinSocket socket)
            : base(id, socket)
        {
            name = new UpdateVal<String>(String.Empty);
            host = new UpdateVal<String>(String.Empty);
            // These are the empty strings and None state readers see until the first update
            // arrives.
            state = new UpdateVal<RemoteManagerState>(RemoteManagerState.None);

            AddUpdateMethod<String, String, RemoteManagerState>(
                RemoteManagerMessages.StateUpdated,
                name, host, state,
                () => FireHandler(StateUpdated));
        }

        protected override void DoShutdown() { }
    }
}
