using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Core
{
    // Issue 5: messages between a ClientSocket and a ServerSocket on 127.0.0.1.
    public class SocketTests
    {
        const int Id = 12;

        class App : IxsalinMessageProcessorTopClassBase, IServerClientApp
        {
            public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
            public volatile bool IsShutDown;

            public App(IIxsalinSocket socket)
                : base(Id, socket)
            {
                AddSimpleMethod<int, double>(7, (i, d) => Received.Enqueue(string.Format(CultureInfo.InvariantCulture, "7:{0}:{1}", i, d)));
                AddSimpleMethod<string>(8, text => Received.Enqueue("8:" + text));
            }

            protected override void DoShutdown()
            {
                IsShutDown = true;
            }
        }

        class Factory : IServerClientAppFactory
        {
            public readonly ConcurrentQueue<App> Apps = new ConcurrentQueue<App>();

            public IServerClientApp Create(IIxsalinSocket socket)
            {
                var app = new App(socket);
                Apps.Enqueue(app);
                return app;
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void MessageArrivesAtTheServerWithItsClassMethodAndValues()
        {
            var timing = TimingHelperFactory.Create(5);
            timing.Start();
            var server = new ServerSocket(timing);
            var factory = new Factory();
            server.SetAppFactory(factory);
            var client = new ClientSocket(timing);
            try
            {
                var port = FreePort();
                Assert.True(server.TryOpen(port));
                Assert.True(client.TryOpen("127.0.0.1", port));
                Assert.True(client.IsConnected.Value);

                var sender = new IxsalinMessageSender(client);
                sender.Send(new IxsalinMessage<int, double>(Id + 1, 7, 1, 1.0));
                sender.Send(new IxsalinMessage<int, double>(Id, 9, 2, 2.0));
                sender.Send(new IxsalinMessage<int, double>(Id, 7, 42, 2.5));
                sender.Send(new IxsalinMessage<string>(Id, 8, "M42 Orion"));

                App app = null;
                Poll.Until(() => factory.Apps.TryPeek(out app) && app.Received.Count == 2);
                Assert.Equal(new[] { "7:42:2.5", "8:M42 Orion" }, app.Received.ToArray());
                Assert.Single(factory.Apps);

                // The server shuts the app down when its client goes.
                client.Close();
                Poll.Until(() => app.IsShutDown);
            }
            finally
            {
                client.Shutdown();
                server.Shutdown();
                timing.Stop();
            }
        }
    }
}
