using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Ixsalin.Tests.Core;
using Xunit;

namespace Ixsalin.Tests.Services
{
    public class ServiceHostTests
    {
        static string Program(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(ServiceHostTests).Assembly.Location), name);
        }

        [Fact]
        public void CameraRegisterServiceServesItsPortUntilStopped()
        {
            var dir = ProgramRunner.TempDir();
            var info = new ProcessStartInfo("mono-service",
                string.Format("--no-daemon -l:{0}/lock \"{1}\"", dir, Program("CameraRegisterService.exe")))
            {
                UseShellExecute = false,
            };
            // Its own data folder, and no registration is asked for; were one, it would go to the discard port.
            info.EnvironmentVariables["IXSALIN_DATA_DIR"] = dir;
            info.EnvironmentVariables["IXSALIN_REGISTER_SERVER"] = "http://127.0.0.1:9";
            using (var service = Process.Start(info))
            {
                try
                {
                    Poll.Until(() => Connects(1721), 10);
                    // mono-service sets up its SIGTERM handler only after OnStart has returned.
                    Poll.Until(() => CatchesSigterm(service.Id), 10);
                    Process.Start("kill", "-TERM " + service.Id).WaitForExit();
                    Assert.True(service.WaitForExit(10000));
                    Assert.Equal(0, service.ExitCode);
                    Assert.False(Connects(1721));
                }
                finally
                {
                    if (!service.HasExited)
                        service.Kill();
                }
            }
        }

        static bool CatchesSigterm(int pid)
        {
            var caught = File.ReadAllLines("/proc/" + pid + "/status").First(l => l.StartsWith("SigCgt:")).Substring(7).Trim();
            return (Convert.ToUInt64(caught, 16) & (1UL << 14)) != 0;
        }

        static bool Connects(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void BraroTroServiceServesItsPortUntilStopped()
        {
            // The service's app holds the network scanner, so it runs in a network namespace of its
            // own with only a loopback; the script waits for port 1720 and for mono-service's SIGTERM
            // handler, then stops the service. What the service itself writes is left out.
            var dir = ProgramRunner.TempDir();
            var script = "ip link set lo up; mono-service --no-daemon -l:\\\"$0\\\"/lock \\\"$1\\\" >/dev/null & pid=$!; " +
                "for i in $(seq 100); do if (exec 3<>/dev/tcp/127.0.0.1/1720) 2>/dev/null; then echo listening; break; fi; sleep 0.1; done; " +
                "for i in $(seq 100); do [ $(( 0x$(awk '/SigCgt/ {print $2}' /proc/$pid/status) & 0x4000 )) -ne 0 ] && break; sleep 0.1; done; " +
                "kill -TERM $pid; wait $pid; echo exit $?";
            var info = new ProcessStartInfo("unshare",
                string.Format("--net bash -c \"{0}\" \"{1}\" \"{2}\"", script, dir, Program("BraroTro.exe")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(20000));
                Assert.Equal("listening\nexit 0\n", output);
            }
        }
    }
}
