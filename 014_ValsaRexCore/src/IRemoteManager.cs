/*
 * Read-only name, host and connection state of a remote, with an update event.
 */
using Ixsalin.Core;

namespace ValsaRex.Core
{
    public interface IRemoteManager
    {
        string Name { get; }

        string Host { get; }

        RemoteManagerState State { get;  }

        event SimpleHandler StateUpdated;
    }
}
