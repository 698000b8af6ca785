using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Ixsalin.Tests.Installers
{
    // The installers run here under Mono, where the service installer of System.Configuration.Install
    // is not implemented: each step then reports "Failed!!!" with the reason, as the code does on Windows
    // when a step fails, and the program carries on.
    public class InstallerTests
    {
        [Fact]
        public void NoArgumentsOnlySaysDone()
        {
            Assert.Equal("Done\n", ProgramRunner.Run("ServiceInstaller"));
            Assert.Equal("Done\n", ProgramRunner.Run("CameraRegisterInstaller"));
            Assert.Equal("Done\n", ProgramRunner.Run("ValtaVan"));
        }

        [Fact]
        public void ServiceInstallerUninstallsThenInstalls()
        {
            var output = ProgramRunner.Run("ServiceInstaller", "/opt/none/Thing.exe");
            Assert.Matches("^Updating Service...\nUninstalling:\t/opt/none/Thing.exe\n\tFailed!!!\n.+\nKilling Thing \\(0\\)\n" +
                "Installing:\t/opt/none/Thing.exe\n\tFailed!!!\n.+\nDone\n$", output);
        }

        [Fact]
        public void UninstallOnlyWithPauseStopsBeforeInstalling()
        {
            foreach (var program in new[] { "ServiceInstaller", "CameraRegisterInstaller", "ValtaVan" })
            {
                var output = ProgramRunner.Run(program, "/opt/none", "-u", "-p");
                Assert.Contains("Uninstalling:", output);
                Assert.DoesNotContain("Installing:", output);
                Assert.EndsWith("Done\n", output);
            }
            var flagsFirst = ProgramRunner.Run("ServiceInstaller", "-u", "-p", "/opt/none/Thing.exe");
            Assert.Contains("Uninstalling:\t/opt/none/Thing.exe\n", flagsFirst);
            Assert.DoesNotContain("Installing:", flagsFirst);
        }

        [Fact]
        public void CameraRegisterInstallerWorksOnTheServiceInItsFolder()
        {
            var output = ProgramRunner.Run("CameraRegisterInstaller", "/opt/csr", "name=x");
            Assert.Matches("^Uninstalling: /opt/csr\nKilling CameraRegisterClient \\(0\\)\n\tFailed!!!\n.+\n" +
                "Installing:\t/opt/csr\n\tFailed!!!\n.+\nDone\n$", output);
        }

        [Fact]
        public void ValtaVanKillsTheRunningClient()
        {
            var dir = ProgramRunner.TempDir();
            var client = Path.Combine(dir, "ValsaRex");
            File.Copy("/bin/sleep", client);
            Process.Start("chmod", "+x " + client).WaitForExit();
            var running = Process.Start(client, "60");
            try
            {
                Thread.Sleep(300);
                var output = ProgramRunner.Run("ValtaVan", dir, "-u");
                Assert.Contains("Killing ValsaRex (1)", output);
                Assert.True(running.WaitForExit(5000));
            }
            finally
            {
                if (!running.HasExited)
                {
                    running.Kill();
                }
            }
        }

        [Fact]
        public void ValtaVanStartsTheClientAfterInstalling()
        {
            // The client path is written with Windows separators; MONO_IOMAP=all (set by .ci/run) maps them.
            var dir = ProgramRunner.TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "Client"));
            var client = Path.Combine(dir, "Client", "ValsaRex.exe");
            var marker = Path.Combine(dir, "client-started");
            File.WriteAllText(client, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x " + client).WaitForExit();

            var output = ProgramRunner.Run("ValtaVan", dir);

            Assert.Contains("Installing:\t" + dir, output);
            for (var i = 0; i < 50 && !File.Exists(marker); ++i)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void OriginalServiceRemoverOnlyUninstallsVersionOneServices()
        {
            var services = @"SYSTEM\CurrentControlSet\Services\";
            var versionOne = typeof(ObleTor.Core.ServiceMonitor).Assembly.Location;
            var otherVersion = typeof(FactAttribute).Assembly.Location;
            using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
            {
                try
                {
                    using (var key = root.CreateSubKey(services + "ObleTor"))
                    {
                        key.SetValue("ImagePath", "\"" + versionOne + "\" -service");
                    }
                    using (var key = root.CreateSubKey(services + "ArtemisHscService"))
                    {
                        key.SetValue("ImagePath", otherVersion);
                    }

                    var output = ProgramRunner.Run("ArtemisOriginalServiceRemover");

                    // Only ObleTor, the version 1 service, reaches the uninstall step.
                    Assert.Matches("^\tFailed!!!\n[^\n]+\n$", output);
                }
                finally
                {
                    root.DeleteSubKeyTree(services + "ObleTor", false);
                    root.DeleteSubKeyTree(services + "ArtemisHscService", false);
                }
            }
        }
    }
}
