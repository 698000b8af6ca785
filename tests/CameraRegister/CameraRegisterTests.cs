using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CameraRegisterClient;
using CameraRegisterService.Core.Client;
using CameraRegisterService.Core.Defn;
using CameraRegisterService.Core.Service;
using Ixsalin.Core;
using Ixsalin.Tests.Core;
using Xunit;

namespace Ixsalin.Tests.CameraRegister
{
    public class CameraRegisterTests
    {
        static readonly string[] Fields =
        {
            "FirstName", "LastName", "Email", "CameraName", "CameraSerial", "IP", "CountryName",
            "Region", "City", "Latitude", "Longitude", "SignUp", "Date"
        };

        [Fact]
        public void UserDetailsReachTheServiceAndTheRegistrationStateComesBack()
        {
            Register(null, (client, web) =>
            {
                var request = web.WaitFor(line => line.StartsWith("/CameraRegister/index.php?"));
                Poll.Until(() => client.RegState.Value == RegistrationState.Success);
                Assert.Equal(string.Empty, client.RegError.Value);

                // The service took the details (and sends them back), then asked the web stand-in
                // for the location and registered the camera with each value encrypted in hex.
                Poll.Until(() => client.HasRegisteredCameras);
                Assert.Equal("Ada", client.FirstName.Value);
                Assert.Equal("/CameraRegister/Location.php", web.Lines[1]);
                var values = request.Substring(request.IndexOf('?') + 1).Split('&').Select(v => v.Split('='));
                Assert.Equal(Fields, values.Select(v => v[0]));
                Assert.All(values, v => Assert.Matches("^[0-9A-Fa-f]{256}$", v[1]));
            });
        }

        [Fact]
        public void ARegistrationTheServerRefusesComesBackFailedWithItsReason()
        {
            Register("Serial already registered", (client, web) =>
            {
                Poll.Until(() => client.RegState.Value == RegistrationState.Failed);
                Assert.Equal("Serial already registered", client.RegError.Value);
            });
        }

        [Fact]
        public void AnUnreachableRegistrationServerComesBackFailed()
        {
            Register("", (client, web) => Poll.Until(() => client.RegState.Value == RegistrationState.Failed));
        }

        [Fact]
        public void TheClientWindowRegistersThroughItsViewModel()
        {
            CameraRegisterClientVM vm = null;
            var changed = new List<string>();
            Register(null, (client, web) =>
            {
                Poll.Until(() => vm.RegState == "Success");
                lock (changed)
                    Assert.Contains("RegState", changed);
            }, client =>
            {
                vm = new CameraRegisterClientVM(client);
                vm.PropertyChanged += (s, e) => { lock (changed) changed.Add(e.PropertyName); };
                vm.FirstName = "Ada";
                vm.LastName = "Lovelace";
                vm.Email = "ada@example.org";
                Assert.True(vm.RegisterCameras.CanExecute(null));
                vm.RegisterCameras.Execute(null);
            });
        }

        [Fact]
        public void RegisteringIsRefusedWithoutANameOrWithABadEmail()
        {
            // The timing never runs, so the client stays unconnected.
            var client = new CameraRegisterClientApp(TimingHelperFactory.Create(5), () => { });
            SetDetails(client);
            Assert.True(client.RegisterCameras.CanPerform.Value);

            client.FirstName.Value = string.Empty;
            Assert.False(client.RegisterCameras.CanPerform.Value);
            client.FirstName.Value = "Ada";
            client.LastName.Value = string.Empty;
            Assert.False(client.RegisterCameras.CanPerform.Value);
            client.LastName.Value = "Lovelace";
            client.Email.Value = "ada.example.org";
            Assert.False(client.RegisterCameras.CanPerform.Value);

            client.RegisterCameras.Perform();
            Assert.Equal(RegistrationState.Idle, client.RegState.Value);
        }

        static void SetDetails(CameraRegisterClientApp client)
        {
            client.FirstName.Value = "Ada";
            client.LastName.Value = "Lovelace";
            client.Email.Value = "ada@example.org";
            client.SignUpForEmail.Value = true;
        }

        static void RegisterDetails(CameraRegisterClientApp client)
        {
            SetDetails(client);
            client.RegisterCameras.Perform();
        }

        /// <summary>
        /// Runs the service and a client with a fresh data folder and the web stand-in, registers
        /// through the client (or as register does) and hands both to the check.
        /// </summary>
        static void Register(string refusal, Action<CameraRegisterClientApp, StandIn> check, Action<CameraRegisterClientApp> register = null)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            var dataDir = Environment.GetEnvironmentVariable(Tools.DataDirVariable);
            var server = Environment.GetEnvironmentVariable("IXSALIN_REGISTER_SERVER");
            // An empty refusal starts no web stand-in, so nothing answers at the server's address.
            using (var web = refusal == null ? new StandIn("CameraRegisterWeb.exe", port) : refusal == "" ? null : new StandIn("CameraRegisterWeb.exe", port, refusal))
            {
                Environment.SetEnvironmentVariable(Tools.DataDirVariable, ProgramRunner.TempDir());
                Environment.SetEnvironmentVariable("IXSALIN_REGISTER_SERVER", "http://127.0.0.1:" + port);
                var timing = TimingHelperFactory.Create(5);
                var manager = new CameraRegisterServiceManager(timing);
                var client = new CameraRegisterClientApp(timing, () => { });
                var detailsReceived = false;
                client.DetailsUpdated += () => detailsReceived = true;
                timing.Start();
                try
                {
                    // The service sends its user details when the client connects.
                    Poll.Until(() => detailsReceived);
                    TimingCycle.Run(timing, () => (register ?? RegisterDetails)(client));
                    check(client, web);
                }
                finally
                {
                    timing.Stop();
                    manager.Shutdown();
                    Environment.SetEnvironmentVariable(Tools.DataDirVariable, dataDir);
                    Environment.SetEnvironmentVariable("IXSALIN_REGISTER_SERVER", server);
                }
            }
        }
    }
}
