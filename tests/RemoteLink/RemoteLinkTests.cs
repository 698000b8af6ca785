using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using BraroTro.Core.App;
using Ixsalin.Core;
using Ixsalin.Tests.Core;
using Ixsalin.WPF;
using ValsaRex.Core;
using ValsaRex.Proxy;
using ValsaRex.VM;
using Xunit;

namespace Ixsalin.Tests.RemoteLink
{
    public class RemoteLinkTests
    {
        const string InOwnNamespace = "IXSALIN_TEST_IN_OWN_NETNS";

        [Fact]
        public void ScannerFindsTheDeviceInsideItsOwnNetworkNamespace()
        {
            if (Environment.GetEnvironmentVariable(InOwnNamespace) == null)
            {
                RunInOwnNetworkNamespace(nameof(ScannerFindsTheDeviceInsideItsOwnNetworkNamespace));
                return;
            }

            // The scanner probes every address of the /24 of each address the host name resolves to:
            // go on only when these are loopback addresses, as in the namespace made below.
            var addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            Assert.NotEmpty(addresses);
            Assert.All(addresses, a => Assert.True(IPAddress.IsLoopback(a), a + " is not a loopback address"));

            var timing = TimingHelperFactory.Create(5);
            var scanner = new NetworkScanner(timing);
            using (var device = new StandIn("RemoteDevice.exe"))
            {
                timing.Start();
                try
                {
                    TimingCycle.Run(timing, scanner.Scan);
                    Poll.Until(() => scanner.State == NetworkScannerState.Complete, 60);

                    var found = Assert.Single(scanner.Connections);
                    Assert.Equal("127.0.0.1", found.Host);
                    Assert.Equal(ValsaRexConstants.ValsaRexPort, found.Port);
                    Assert.Equal(ValsaRexConnectionType.Wifi, found.ConnectionType);
                    // The handshake sent the device the host it was reached at.
                    Assert.Equal(new[] { "host 127.0.0.1" }, device.Lines.Skip(1));
                }
                finally
                {
                    scanner.Shutdown();
                    timing.Stop();
                }
            }
        }

        /// <summary>
        /// Runs the named test of this class again in a new network namespace that has only its own
        /// loopback, with the host name "localhost", so that nothing the scan sends can leave it.
        /// </summary>
        static void RunInOwnNetworkNamespace(string test)
        {
            var runner = Environment.GetCommandLineArgs()[0];
            Assert.EndsWith("xunit.console.exe", runner);
            var info = new ProcessStartInfo("unshare",
                "--net --uts sh -c \"ip link set lo up && hostname localhost && exec mono \\\"$0\\\" \\\"$1\\\" -noshadow -method \\\"$2\\\"\" " +
                string.Format("\"{0}\" \"{1}\" \"{2}.{3}\"", runner, typeof(RemoteLinkTests).Assembly.Location, typeof(RemoteLinkTests).FullName, test))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables[InOwnNamespace] = "1";
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000));
                Assert.True(process.ExitCode == 0 && output.Contains("Total: 1, Errors: 0, Failed: 0, Skipped: 0"), output + error.Result);
            }
        }

        [Fact]
        public void TheTrayClientDrivesTheServiceThroughItsProxies()
        {
            if (Environment.GetEnvironmentVariable(InOwnNamespace) == null)
            {
                RunInOwnNetworkNamespace(nameof(TheTrayClientDrivesTheServiceThroughItsProxies));
                return;
            }

            // The service on port 1720 as its host starts it, and ValsaRex's proxy as its window makes it.
            var timing = TimingHelperFactory.Create(5);
            new BraroTro.Core.BraroTro(timing);
            var tray = new ValsaRexAppProxy(new ClientAppConnection(timing, "localhost", 1720).Socket);
            using (var device = new StandIn("RemoteDevice.exe"))
            {
                timing.Start();
                try
                {
                    Poll.Until(() => tray.IsConnected.Value);
                    // No device answers at 127.0.0.2; the stand-in answers at 127.0.0.1.
                    TimingCycle.Run(timing, () => tray.RemoteHost = "127.0.0.2");
                    Poll.Until(() => tray.RemoteMonitor.State == RemoteMonitorState.NotAvailable);
                    TimingCycle.Run(timing, () =>
                    {
                        tray.Type = ServiceType.Remote;
                        tray.RemoteHost = "127.0.0.1";
                    });
                    Poll.Until(() => tray.RemoteMonitor.State == RemoteMonitorState.Available);
                    // A client that connects now is sent what the service took.
                    var other = new ValsaRexAppProxy(new ClientAppConnection(timing, "localhost", 1720).Socket);
                    Poll.Until(() => other.IsConnected.Value && other.Type == ServiceType.Remote && other.RemoteHost == "127.0.0.1");

                    TimingCycle.Run(timing, tray.NetworkScanner.Scan);
                    Poll.Until(() => tray.NetworkScanner.State == NetworkScannerState.Complete, 60);
                    Assert.Equal("127.0.0.1", Assert.Single(tray.NetworkScanner.Connections).Host);

                    TimingCycle.Run(timing, tray.RemoteMonitor.ShutdownRemote);
                    Assert.True(device.Process.WaitForExit(5000));
                    Poll.Until(() => tray.RemoteMonitor.State == RemoteMonitorState.NotAvailable, 10);
                }
                finally
                {
                    timing.Stop();
                }
            }
        }

        [Fact]
        public void TheTrayClientSetsUpTheWifiOfOneOfTwoDevicesInOneScanSlot()
        {
            if (Environment.GetEnvironmentVariable(InOwnNamespace) == null)
            {
                RunInOwnNetworkNamespace(nameof(TheTrayClientSetsUpTheWifiOfOneOfTwoDevicesInOneScanSlot));
                return;
            }

            // The service on port 1720 and ValsaRex's window model over its proxy. The scan probes eight
            // addresses at a time: .2 and .10 are probed by the same handshake object. The device at .2
            // is reached by its Ethernet and has its Wi-Fi at 127.0.1.2; the one at .10 is on Wi-Fi.
            var timing = TimingHelperFactory.Create(5);
            new BraroTro.Core.BraroTro(timing);
            var app = new ValsaRexAppProxy(new ClientAppConnection(timing, "localhost", 1720).Socket);
            var window = new ValsaRexVM(app, new NoNotices());
            using (var wired = new StandIn("RemoteDevice.exe", "127.0.0.2", "127.0.1.2"))
            using (new StandIn("RemoteDevice.exe", "127.0.0.10"))
            {
                timing.Start();
                try
                {
                    Poll.Until(() => app.IsConnected.Value);
                    // The service keeps its remote host in its settings: start from one where no device is.
                    TimingCycle.Run(timing, () => app.RemoteHost = "127.0.0.3");
                    TimingCycle.Run(timing, () => window.HomePage.FindPi.Execute(null));
                    Poll.Until(() => window.ScanNetworkPage.Mode == ScanNetworkPageMode.MultipleConnections, 60);
                    var scanPage = window.ScanNetworkPage;
                    Assert.Equal(new[] { "127.0.0.2 Ethernet", "127.0.0.10 Wifi" }, scanPage.Connections.Select(c => c.Host + " " + c.Type));

                    TimingCycle.Run(timing, () =>
                    {
                        scanPage.SelectedConnection = scanPage.Connections[0];
                        scanPage.Select.Execute(null);
                    });
                    var wifiPage = window.SelectConnectionPage;
                    Assert.Equal(ValsaRexPage.SelectConnection, window.Page);
                    Poll.Until(() => app.WifiSetup.State == RemoteWifiSetupState.Idle && wifiPage.Connections.Count == 3);
                    Assert.True(wifiPage.ShowConnections);
                    TimingCycle.Run(timing, () =>
                    {
                        Assert.Equal(new[] { "Ethernet", "Observatory", "Garden" }, wifiPage.Connections.Select(c => c.Name));
                        wifiPage.SelectedConnection = wifiPage.Connections[1];
                        wifiPage.Select.Execute(null);
                        wifiPage.Password = "m42";
                        wifiPage.OKPassword.Execute(null);
                    });
                    Assert.Equal(ValsaRexPage.Connecting, window.Page);
                    wired.WaitFor(line => line == "wifi Observatory m42");

                    // The device joins the network and the setup connects to its Wi-Fi address.
                    Poll.Until(() => window.ConnectingPage.Finish.CanExecute(null), 10);
                    TimingCycle.Run(timing, () => window.ConnectingPage.Finish.Execute(null));
                    Poll.Until(() => app.RemoteMonitor.State == RemoteMonitorState.Available, 10);
                    var another = new ValsaRexAppProxy(new ClientAppConnection(timing, "localhost", 1720).Socket);
                    Poll.Until(() => another.RemoteHost == "127.0.1.2");
                }
                finally
                {
                    timing.Stop();
                }
            }
        }

        class NoNotices : IIxsalinBalloonTextHelper
        {
            public void Notify(string title, string text)
            {
            }
        }

        [Fact]
        public void WifiSetupListsTheNetworksAndSetsOne()
        {
            var timing = TimingHelperFactory.Create(5);
            var setup = new RemoteWifiSetup(timing);
            using (var device = new StandIn("RemoteDevice.exe"))
            {
                timing.Start();
                try
                {
                    var opened = false;
                    TimingCycle.Run(timing, () => opened = setup.SetEthernetConnection("127.0.0.1", ValsaRexConstants.ValsaRexPort));
                    Assert.True(opened);
                    Poll.Until(() => setup.WifiConnections.Count == 2 && setup.State == RemoteWifiSetupState.Idle);
                    Assert.Equal(new[] { "Observatory True", "Garden False" },
                        setup.WifiConnections.Select(c => c.Name + " " + c.NeedsPassword));

                    TimingCycle.Run(timing, () => setup.SetWifiWithPassword("Observatory", "m42"));
                    // The device answers with its Wi-Fi address, which the setup then connects to.
                    Poll.Until(() => setup.State == RemoteWifiSetupState.Connected);
                    Assert.Equal("Observatory", setup.ConnectedWifiName);
                    Assert.Equal("127.0.0.1", setup.ConnectedWifiIPAddress);
                    Assert.Equal(new[] { "search", "wifi Observatory m42" }, device.Lines.Skip(1));
                }
                finally
                {
                    setup.CloseSockets();
                    timing.Stop();
                }
            }
        }

        [Fact]
        public void MonitorNoticesTheDeviceGoAway()
        {
            var timing = TimingHelperFactory.Create(5);
            var monitor = new RemoteMonitor(timing);
            var states = new List<string>();
            monitor.StateChanged += () => { lock (states) states.Add(monitor.State.ToString()); };
            using (var device = new StandIn("RemoteDevice.exe"))
            {
                timing.Start();
                try
                {
                    TimingCycle.Run(timing, () =>
                    {
                        monitor.Start();
                        monitor.Host = "127.0.0.1";
                    });
                    Poll.Until(() => monitor.State == RemoteMonitorState.Available);

                    // Shutting the device down turns it off; the monitor sees its connection end.
                    TimingCycle.Run(timing, monitor.ShutdownRemote);
                    Assert.True(device.Process.WaitForExit(5000));
                    Assert.Equal("shutdown", device.Lines.Last());
                    Poll.Until(() => monitor.State == RemoteMonitorState.NotAvailable, 10);
                    lock (states)
                        Assert.Equal(new[] { "NotAvailable", "Available", "ShuttingDown", "NotAvailable" }, states);
                }
                finally
                {
                    monitor.Stop();
                    timing.Stop();
                }
            }
        }
    }
}
