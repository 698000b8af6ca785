using System;
using System.IO;
using System.Runtime.InteropServices;
using ASCOM.DeviceInterface;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Xunit;

namespace Ixsalin.Tests.Wpf
{
    /// <summary>Focuser driver the ASCOM stand-in creates by its ProgId.</summary>
    [ProgId("Ixsalin.Tests.Focuser")]
    public class TestFocuserDriver
    {
        public static bool IsAbsolute = true;
        public static int LastMove;
        public bool Absolute { get { return IsAbsolute; } }
        public bool Connected { get; set; }
        public bool Link { get; set; }
        public bool IsMoving { get { return false; } }
        public int MaxStep { get { return 50000; } }
        public int Position { get; private set; } = 5000;
        public void Move(int value) { LastMove = value; Position = IsAbsolute ? value : Position + value; }
    }

    [ProgId("Ixsalin.Tests.Telescope")]
    public class TestTelescopeDriver
    {
        public static string LastPulse;
        public bool Connected { get; set; }
        public void PulseGuide(GuideDirections direction, int duration) { LastPulse = direction + " " + duration; }
    }

    public class AscomDeviceTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "IxsalinWpf" + Guid.NewGuid().ToString("N"));
        readonly TimingHelper timing = new TimingHelper(() => null);

        public AscomDeviceTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("ASCOM_PROFILE_DIR", dir);
            TestFocuserDriver.IsAbsolute = true;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ASCOM_PROFILE_DIR", null);
            Directory.Delete(dir, true);
        }

        IFocuserManager ChosenFocuser()
        {
            new ASCOM.Helper.Profile { DeviceTypeV = "Focuser" }.Register("Ixsalin.Tests.Focuser", "Test focuser");
            var manager = new ComponentFactoryWPF().CreateFocuserManager(timing, dir);
            manager.Type.Value = FocuserType.Other;
            manager.ChooseFocuser.Perform();
            return manager;
        }

        [Fact]
        public void FocuserManagerChoosesConnectsAndMovesTheAscomFocuser()
        {
            var focuser = ChosenFocuser().Focuser;
            focuser.Connection.ConnectToggle.On.Perform();

            Assert.True(focuser.Connection.IsConnected.Value);
            Assert.Equal(5000, focuser.Position.Value);
            Assert.Equal(50000, focuser.TargetPosition.Max.Value);
            focuser.TargetPosition.Value.Value = 5200;
            focuser.SetPosition.Perform();
            Assert.Equal(5200, TestFocuserDriver.LastMove);
            Assert.Equal(5200, focuser.Position.Value);
        }

        [Fact]
        public void RelativeFocuserIsMovedByTheOffset()
        {
            TestFocuserDriver.IsAbsolute = false;
            var focuser = ChosenFocuser().Focuser;
            focuser.Connection.ConnectToggle.On.Perform();
            focuser.TargetPosition.Value.Value = 4900;
            focuser.SetPosition.Perform();

            Assert.Equal(-100, TestFocuserDriver.LastMove);
            Assert.Equal(4900, focuser.Position.Value);
        }

        [Fact]
        public void FocuserChoiceIsKeptAcrossRunsAndAnUnknownDriverFailsToConnect()
        {
            var manager = ChosenFocuser();
            manager.Shutdown();
            new ASCOM.Helper.Profile { DeviceTypeV = "Focuser" }.Unregister("Ixsalin.Tests.Focuser");

            var again = new ComponentFactoryWPF().CreateFocuserManager(timing, dir);
            Assert.Equal(FocuserType.Other, again.Type.Value);
            again.Focuser.Connection.ConnectToggle.On.Perform();
            Assert.True(again.Focuser.Connection.IsConnected.Value);

            var lost = new ASCOMFocuser(timing, Path.Combine(dir, "other"));
            lost.FocuserID.Value = "No.Such.Focuser";
            lost.Connection.ConnectToggle.On.Perform();
            Assert.Equal(DeviceConnectionStatus.FailedToConnect, lost.Connection.Status.Value);
            Assert.Equal("ASCOM Focuser Not Chosen", lost.Connection.ErrorMessage.Value);
        }

        [Fact]
        public void TelescopeGuidesThroughTheDriverOnlyWhileConnected()
        {
            var telescope = new ASCOMTelescope(timing, dir);
            telescope.TelescopeID.Value = "Ixsalin.Tests.Telescope";
            TestTelescopeDriver.LastPulse = null;
            telescope.PulseGuide(GuideDirection.East, 300);
            Assert.Null(TestTelescopeDriver.LastPulse);

            telescope.Connection.ConnectToggle.On.Perform();
            Assert.True(telescope.HasGuiderControl.Value);
            telescope.PulseGuide(GuideDirection.East, 300);
            Assert.Equal("guideEast 300", TestTelescopeDriver.LastPulse);
        }
    }
}
