using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ixsalin.Broadcasting;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Infinity
{
    public class BroadcastingTests
    {
        static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        // The broadcasting program's stand-in logs each start here.
        static string UseProgramStandIn(string dir)
        {
            Environment.SetEnvironmentVariable("IXSALIN_OPEN_BROADCASTER", Path.Combine(Root(), "stubs", "OpenBroadcaster", "openbroadcaster.sh"));
            var log = Path.Combine(dir, "program.log");
            Environment.SetEnvironmentVariable("OPEN_BROADCASTER_LOG", log);
            return log;
        }

        internal static void CycleUntil(BroadcastManager manager, Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); i++)
            {
                Thread.Sleep(50);
                manager.Cycle();
            }
            Assert.True(done());
        }

        // A sign-in token kept from an earlier session, written where the Google sign-in keeps it.
        static BroadcastManager SignedIn(string dir, string channel)
        {
            new YouTubeClientInfo(channel, "Bearer", "3600", "refresh")
                .SaveTo(Directory.CreateDirectory(Path.Combine(dir, "YouTube")).FullName + "/Google.Apis.Auth.OAuth2.Responses.TokenResponse-user");
            var manager = new BroadcastManager(dir, dir, "id", "secret");
            manager.YouTube.LogIn.LogIn();
            CycleUntil(manager, () => manager.YouTube.LogIn.IsLoggedIn() && manager.YouTube.State == YouTubeBroadcasterStatus.Idle);
            return manager;
        }

        static string FirstStart(string log)
        {
            for (var i = 0; i < 100 && !(File.Exists(log) && new FileInfo(log).Length > 0); i++) Thread.Sleep(50);
            return File.ReadAllText(log).Trim();
        }

        [Fact]
        public void ValStreamingRunsTheProgramUnderTheStreamNameUntilDisconnected()
        {
            var dir = ProgramRunner.TempDir();
            var log = UseProgramStandIn(dir);
            Action tick;
            var app = InfinityAppTests.Start(dir, out tick);
            var val = app.BroadcastManager.VAL;
            val.StreamName = "orion-live";

            val.Connect();
            Assert.Equal(VALBroadcastStatus.Connected, val.Status);
            Assert.True(app.BroadcastManager.OpenBroadcaster.IsRunning);
            Assert.Equal("streaming orion-live", FirstStart(log));

            val.Disconnect();
            Assert.Equal(VALBroadcastStatus.Idle, val.Status);
            Assert.False(app.BroadcastManager.OpenBroadcaster.IsRunning);
            app.Shutdown();
        }

        [Fact]
        public void RtmpStreamingGivesTheProgramTheServerUrlJoinedWithTheStreamName()
        {
            var dir = ProgramRunner.TempDir();
            var log = UseProgramStandIn(dir);
            Action tick;
            var app = InfinityAppTests.Start(dir, out tick);
            var rtmp = app.BroadcastManager.RTMP;
            rtmp.URL = "rtmp://127.0.0.1/live/";
            rtmp.StreamName = "m42";

            rtmp.Connect();
            Assert.Equal(RTMPBroadcastStatus.Connected, rtmp.Status);
            Assert.Equal("streaming rtmp://127.0.0.1/live/m42", FirstStart(log));

            rtmp.Disconnect();
            Assert.Equal(RTMPBroadcastStatus.Idle, rtmp.Status);
            Assert.False(app.BroadcastManager.OpenBroadcaster.IsRunning);
            app.Shutdown();
        }

        [Fact]
        public void LocalRecordingStartsAndStopsTheProgramWithTheChosenFileAndFolder()
        {
            var dir = ProgramRunner.TempDir();
            var log = UseProgramStandIn(dir);
            var manager = new BroadcastManager(dir, dir, "id", "secret");
            var local = manager.Local;
            local.FileName.Value = "Night1";
            local.Folder.Path.Value = dir;

            local.StartRecording();
            Assert.Equal(LocalBroadcastStatus.Recording, local.Status.Value);
            var recording = Path.Combine(dir, "Night1.mkv");
            for (var i = 0; i < 100 && !File.Exists(recording); i++) Thread.Sleep(50);
            Assert.Equal("recording " + Path.Combine(dir, "Night1") + ".mkv", File.ReadAllText(log).Trim());

            local.StopRecording();
            Assert.Equal(LocalBroadcastStatus.Idle, local.Status.Value);
            var length = new FileInfo(recording).Length;
            Thread.Sleep(1500);
            Assert.Equal(length, new FileInfo(recording).Length);
        }

        [Fact]
        public void YouTubeBroadcastIsCreatedAndConnectedWithItsChat()
        {
            var dir = ProgramRunner.TempDir();
            var log = UseProgramStandIn(dir);
            var manager = SignedIn(dir, "orion");
            Assert.Equal("orion", manager.YouTube.LogIn.LogInUserName);

            manager.YouTube.Create("Orion", "M42 live");
            CycleUntil(manager, () => manager.YouTube.State == YouTubeBroadcasterStatus.Connected);
            var broadcast = (IManageableBroadcast)manager.YouTube.Broadcasts.Single();
            Assert.Equal("Orion", manager.YouTube.BroadcastTitle);
            Assert.Equal("live", broadcast.LiveBroadcast.Status.LifeCycleStatus);
            Assert.True(manager.OpenBroadcaster.IsRunning);
            Assert.Equal("streaming " + broadcast.StreamName, File.ReadAllText(log).Trim());

            // A message sent shows once, though the chat also sends it back.
            manager.YouTube.LiveChat.SendMessage("clear skies");
            Thread.Sleep(1500);
            CycleUntil(manager, () => manager.YouTube.LiveChat.Messages.Count > 0);
            Assert.Equal("clear skies", manager.YouTube.LiveChat.Messages.Single().Message);

            manager.YouTube.Complete();
            CycleUntil(manager, () => manager.YouTube.State == YouTubeBroadcasterStatus.Idle);
            Assert.False(manager.OpenBroadcaster.IsRunning);
            Assert.False(manager.YouTube.LiveChat.IsRunning);
            Assert.Empty(manager.YouTube.Broadcasts);
            manager.Shutdown();
        }

        [Fact]
        public void RefusedConnectionReportsTheErrorAndStopsStreaming()
        {
            var dir = ProgramRunner.TempDir();
            UseProgramStandIn(dir);
            var manager = SignedIn(dir, "vega");
            manager.YouTube.Create("Vega", "");
            CycleUntil(manager, () => manager.YouTube.State == YouTubeBroadcasterStatus.Connected);
            var broadcast = manager.YouTube.Broadcasts.Single();
            manager.YouTube.Stop();
            IError error = null;
            manager.YouTube.Error += e => error = e;

            // Still live on YouTube, so it cannot go live again.
            manager.YouTube.Connect(broadcast);
            CycleUntil(manager, () => error != null);
            Assert.Contains("Invalid transition", error.Description);
            Assert.Equal(YouTubeBroadcasterStatus.Idle, manager.YouTube.State);
            Assert.False(manager.OpenBroadcaster.IsRunning);
            manager.Shutdown();
        }
    }
}
