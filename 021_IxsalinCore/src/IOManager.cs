using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class implements the IIOManager class.
    /// </summary>
    public class IOManager : IIOManager
    {
        private ITimingHelper timing;
        private SimpleArray<ClientSocketInfo> clients;

        /// <summary>
        /// Creates a new IOManager.
        /// </summary>
        /// <param name="timing">This is the main timing helper a single copy of which can be used.</param>
        public IOManager(ITimingHelper timing)
        {
            this.timing = timing;

            clients = new SimpleArray<ClientSocketInfo>();

            timing.AddRepeat(Cycle, "IOManager");
        }

        private void Cycle()
        {
            foreach (var info in clients)
            {
                info.Cycle();
            }
        }

        /// <summary>
        /// This tries to find an existing client socket and return it.  If it's found then a reference count value is incremented which must eventually be .Dispose()ed.
        /// </summary>
        /// <param name="host">This is the host to connect to.</param>
        /// <param name="port">This is the port to connect to.</param>
        /// <returns>This will return an existing connection or null if there is not one.</returns>
        public IIxsalinSocket GetClient(string host, int port)
        {
            foreach (var info in clients)
            {
                if (info.Host == host && info.Port == port)
                {
                    info.IncrementCount();
                    return info.Socket;
                }
            }

            return null;
        }

        /// <summary>
        /// This tries to remove a client from the manager if it's found and no other references exist.
        /// </summary>
        /// <param name="socket">This is the socket to decrement the reference count for.</param>
        public void Remove(IIxsalinSocket socket)
        {
            for (int count = clients.Count, i = 0; i < count; i++)
            {
                var info = clients[i];

                if (info.Socket == socket)
                {
                    if (info.Dispose())
                    {
                        clients.RemoveAt(i);
                    }

                    break;
                }
            }
        }

        private class ClientSocketInfo
        {
            private int count;
            private string host;
            private int port;
            private ClientSocket socket;

            public ClientSocketInfo(string host, int port, ClientSocket socket)
            {
                this.host = host;
                this.port = port;
                this.socket = socket;
                this.count = 1;
            }

            public void Cycle()
            {
            }

            public void IncrementCount()
            {
                count++;
            }

            public bool Dispose()
            {
                return --count == 0;
            }

            public string Host
            {
                get
                {
                    return host;
                }
            }

            public int Port
            {
                get
                {
                    return port;
                }
            }

            public IIxsalinSocket Socket
            {
                get
                {
                    return socket;
                }
            }
        }
    }
}
