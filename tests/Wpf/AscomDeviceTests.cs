using System;
using System.IO;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Xunit;

namespace Ixsalin.Tests.Wpf
{
    public class AscomDeviceTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "IxsalinWpf" + Guid.NewGuid().ToString("N"));
        readonly TimingHelper timing = new TimingHelper(() => null);

        public AscomDeviceTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("ASCOM_PROFILE_DIR", dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ASCOM_PROFILE_DIR", null);
            Directory.Delete(dir, true);
        }

        IFocuserManager ChosenFocuser()
        {
            new ASCOM.Helper.Profile { DeviceTypeV = "Focuser" }.Register("ASCOM.Simulator.Focuser", "Focuser Simulator");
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
            Assert.Equal(25000, focuser.Position.Value);
            Assert.Equal(50000, focuser.TargetPosition.Max.Value);
            focuser.TargetPosition.Value.Value = 25200;
            focuser.SetPosition.Perform();
            Image.T.Until(timing, () => focuser.Position.Value == 25200 && !focuser.IsMoving.Value);
        }

        [Fact]
        public void RelativeFocuserIsMovedByTheOffset()
        {
            new ASCOM.Utilities.Profile { DeviceType = "Focuser" }.WriteValue("ASCOM.Simulator.Focuser", "Absolute", "false");
            var focuser = ChosenFocuser().Focuser;
            focuser.Connection.ConnectToggle.On.Perform();
            focuser.TargetPosition.Value.Value = 24900;
            focuser.SetPosition.Perform();

            Image.T.Until(timing, () => focuser.Position.Value == 24900 && !focuser.IsMoving.Value);
        }

        [Fact]
        public void FocuserChoiceIsKeptAcrossRunsAndAnUnknownDriverFailsToConnect()
        {
            var manager = ChosenFocuser();
            manager.Shutdown();
            new ASCOM.Helper.Profile { DeviceTypeV = "Focuser" }.Unregister("ASCOM.Simulator.Focuser");

            var again = new ComponentFactoryWPF().CreateFocuserManager(timing, dir);
            Assert.Equal(FocuserType.Other, again.Type.Value);
            again.Focuser.Connection.ConnectToggle.On.Perform();
            Assert.True(again.Focuser.Connection.IsConnected.Value);

            var lost = new ASCOMFocuser(timing, Path.Combine(dir, "other"));
            lost.FocuserID.Value = "No.Such.Focuser";
            lost.Connection.ConnectToggle.On.Perform();
            Assert.Equal(DeviceConnectionStatus.FailedToConnect, lost.Connection.Status.Value);
            Assert.StartsWith("Failed to connect to ASCOM Focuser: ", lost.Connection.ErrorMessage.Value);
        }

        [Fact]
        public void TelescopeGuidesThroughTheDriverOnlyWhileConnected()
        {
            var mount = new ASCOM.Simulator.Telescope();
            double rightAscension = mount.RightAscension, declination = mount.Declination;
            var telescope = new ASCOMTelescope(timing, dir);
            telescope.TelescopeID.Value = "ASCOM.Simulator.Telescope";
            telescope.PulseGuide(GuideDirection.North, 300);

            telescope.Connection.ConnectToggle.On.Perform();
            Assert.True(telescope.HasGuiderControl.Value);
            telescope.PulseGuide(GuideDirection.East, 300);
            System.Threading.Thread.Sleep(400);

            // 0.3 s at 7.5 arc-seconds a second, in hours of right ascension; declination stays
            Assert.Equal(rightAscension + 0.3 * 7.5 / 3600 / 15, mount.RightAscension, 9);
            Assert.Equal(declination, mount.Declination, 9);
        }
    }
}
