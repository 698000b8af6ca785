using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ASCOM.Utilities;
using FilterWheelDriver.Core.Model;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Ascom
{
    // The drivers run against the ASCOM stand-in (profile in a fresh folder) and the camera SDK
    // stand-in: camera 0 "Infinity", serial 1001, 1392x1040, binning up to 4; one 7-slot EFW2.
    public class AscomDriverTests
    {
        public AscomDriverTests()
        {
            Environment.SetEnvironmentVariable("ASCOM_PROFILE_DIR", ProgramRunner.TempDir());
        }

        static ASCOM.Ixsalin.Camera Connect(string usbSerial)
        {
            new Profile { DeviceType = "Camera" }.WriteValue("ASCOM.Ixsalin2.Camera", "UsbSerial", usbSerial);
            return new ASCOM.Ixsalin.Camera { Connected = true };
        }

        [Fact]
        public void CameraTakesABinnedSubframe()
        {
            var camera = Connect("1001");
            try
            {
                camera.BinX = camera.BinY = 2;
                camera.StartX = 10;
                camera.NumX = 100;
                camera.NumY = 60;
                camera.StartExposure(0.2, true);
                while (!camera.ImageReady) Thread.Sleep(20);
                var image = (int[,])camera.ImageArray;
                Assert.Equal(new[] { 100, 60 }, new[] { image.GetLength(0), image.GetLength(1) });
                Assert.InRange(image[0, 0], 3000, 3031);
            }
            finally
            {
                camera.Connected = false;
            }
        }

        [Fact]
        public void CameraRefusesBadSettingsWithAscomErrors()
        {
            Assert.Throws<ASCOM.NotConnectedException>(() => new ASCOM.Ixsalin.Camera().BinX = 2);
            var camera = Connect("1001");
            try
            {
                Assert.Throws<ASCOM.InvalidValueException>(() => camera.BinX = 5);
                camera.StartX = 1000;
                Assert.Throws<ASCOM.InvalidValueException>(() => camera.StartExposure(1, true));
                camera.StartX = 0;
                Assert.Throws<ASCOM.InvalidValueException>(() => camera.StartExposure(0.1, true));
                Assert.Equal(ASCOM.DeviceInterface.CameraStates.cameraIdle, camera.CameraState);
            }
            finally
            {
                camera.Connected = false;
            }
        }

        [Fact]
        public void CamerasOfOneSerialShareTheConnection()
        {
            var first = Connect("1001");
            var second = Connect("1001");
            var shared = ASCOM.Ixsalin.SharedResources.ConnectedCameras["1001"];
            Assert.Equal(new[] { 0, 2 }, new[] { shared.CameraId, shared.Connections });
            first.Connected = false;
            Assert.True(second.Connected);
            second.Connected = false;
            Assert.False(ASCOM.Ixsalin.SharedResources.ConnectedCameras.ContainsKey("1001"));
        }

        [Fact]
        public void CoolerReachesItsSetPoint()
        {
            var camera = Connect("1001");
            try
            {
                camera.SetCCDTemperature = 15;
                camera.CoolerOn = true;
                var clock = Stopwatch.StartNew();
                while (Math.Abs(camera.CCDTemperature - 15) > 0.5 && clock.ElapsedMilliseconds < 20000) Thread.Sleep(200);
                Assert.InRange(camera.CCDTemperature, 14.5, 15.5);
                Assert.True(camera.CoolerOn);
            }
            finally
            {
                camera.CoolerOn = false;
                camera.Connected = false;
            }
        }

        [Fact]
        public void SetupDialogShowsColumnRepairForACameraThatHasIt()
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, ProgramRunner.TempDir());
            new Profile { DeviceType = "Camera" }.WriteValue("ASCOM.Ixsalin2.Camera", "UsbSerial", "1001");
            bool? shown = null, chosen = null;
            Exception error = null;
            // As an ASCOM local server does: the dialog opens over the server's hidden form, on its thread.
            var ui = new Thread(() =>
            {
                try
                {
                    new Form { ShowInTaskbar = false, Opacity = 0 }.Show();
                    var closer = new System.Windows.Forms.Timer { Interval = 500 };
                    closer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<ASCOM.Ixsalin.SetupDialogForm>().Single();
                        var box = (CheckBox)dialog.Controls.Find("checkBoxCorrectColumns", true).Single();
                        shown = box.Visible;
                        box.Checked = !box.Checked;
                        chosen = box.Checked;
                        dialog.Close();
                    };
                    closer.Start();
                    new ASCOM.Ixsalin.Camera().SetupDialog();
                    closer.Stop();
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            Assert.Null(error);
            Assert.True(shown);
            // the choice reached the camera, which the dialog had left disconnected
            var handle = Ixsalin.Core.ArtemisDLL.Direct.Connect(0);
            bool onCamera = ArtemisDLLWrapper.GetColumnRepairFixColumns(handle);
            ArtemisDLLWrapper.SetColumnRepairFixColumns(handle, false);
            Ixsalin.Core.ArtemisDLL.Direct.Disconnect(handle);
            Assert.Equal(chosen, onCamera);
        }

        [Fact]
        public void SetupDialogOnAConnectedCameraShowsItsTemperatureFromItsOwnThread()
        {
            var camera = Connect("1001");
            string shown = null;
            bool offThread = false;
            Exception error = null;
            var ui = new Thread(() =>
            {
                try
                {
                    var host = new Form { ShowInTaskbar = false, Opacity = 0 };
                    host.Show();
                    camera.SetupDialog();
                    var label = Application.OpenForms.OfType<ASCOM.Ixsalin.SetupDialogForm>().Single().Controls.Find("lblCCDTemp", true).Single();
                    label.TextChanged += (s, e) => offThread |= label.InvokeRequired;
                    var closer = new System.Windows.Forms.Timer { Interval = 2500 };
                    closer.Tick += (s, e) =>
                    {
                        shown = label.Text;
                        closer.Stop();
                        foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
                    };
                    closer.Start();
                    Application.Run(host);
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            camera.Connected = false;
            Assert.Null(error);
            Assert.Matches(@"^-?\d+[.,]\d$", shown);
            Assert.False(offThread);
        }

        static ASCOM.IxsalinCameras.Camera ConnectIxsalinCameras(string serial)
        {
            var profile = new Profile { DeviceType = "Camera" };
            profile.WriteValue("ASCOM.BrireRia.Camera", "Name", "Infinity");
            profile.WriteValue("ASCOM.BrireRia.Camera", "FilterWheel", serial);
            return new ASCOM.IxsalinCameras.Camera { Connected = true };
        }

        [Fact]
        public void IxsalinCamerasTakesABinnedSubframe()
        {
            var camera = ConnectIxsalinCameras("1001");
            try
            {
                camera.BinX = camera.BinY = 4;
                camera.StartY = 10;
                camera.NumX = 50;
                camera.NumY = 40;
                camera.StartExposure(0.2, true);
                while (!camera.ImageReady) Thread.Sleep(20);
                var image = (int[,])camera.ImageArray;
                Assert.Equal(new[] { 50, 40 }, new[] { image.GetLength(0), image.GetLength(1) });
                Assert.Equal(image[3, 5], ((object[,])camera.ImageArrayVariant)[3, 5] is ushort v ? v : -1);
            }
            finally
            {
                camera.Connected = false;
            }
        }

        [Fact]
        public void IxsalinCamerasRefusesBadSettingsAndOtherCameras()
        {
            Assert.Throws<ASCOM.NotConnectedException>(() => ConnectIxsalinCameras("1002"));
            var camera = ConnectIxsalinCameras("1001");
            try
            {
                Assert.Throws<ASCOM.InvalidValueException>(() => camera.BinX = 9);
                camera.BinX = camera.BinY = 1;
                camera.StartX = 1300;
                camera.NumX = 100;
                Assert.Throws<ASCOM.InvalidValueException>(() => camera.StartExposure(1, true));
            }
            finally
            {
                camera.Connected = false;
            }
        }

        [Fact]
        public void IxsalinCamerasKeepsWorkingWhenAnotherInstanceIsReleased()
        {
            var camera = ConnectIxsalinCameras("1001");
            try
            {
                new ASCOM.IxsalinCameras.Camera().Dispose();
                Assert.Equal(3, camera.InterfaceVersion);
                camera.BinX = 2;
                Assert.Equal(2, camera.BinX);
            }
            finally
            {
                camera.Connected = false;
            }
        }

        [Fact]
        public void FilterWheelCoreConnectsByNameAndSerialAndMoves()
        {
            var chooser = new FilterWheelDriver.Core.Model.FilterWheelChooser("Test", Ixsalin.Core.ArtemisDLL.Direct, FilterWheelDriver.Core.Model.TraceLoggerEmpty.Empty)
            {
                FilterWheelName = "EFW2/3",
                FilterWheelSerial = "EFW0001",
            };
            Assert.True(chooser.Connect());
            try
            {
                Assert.Equal(7, chooser.FilterWheel.Filters.Values.Count);
                chooser.FilterWheel.Position = 2;
                Assert.Equal(-1, chooser.FilterWheel.Position);
                Thread.Sleep(500);
                Assert.Equal(2, chooser.FilterWheel.Position);
            }
            finally
            {
                chooser.Disconnect();
            }
        }

        [Fact]
        public void FilterRenamedInTheSetupWindowIsReadByTheNextDriver()
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, ProgramRunner.TempDir());
            // The setup window and the driver run in processes of their own: fresh domains stand for them.
            InNewDomain(RenameFilterOneInTheSetupWindow);
            Assert.Equal("Ha 42", InNewDomain(ReadFilterOneThroughTheDriver));
        }

        static object InNewDomain(CrossAppDomainDelegate program)
        {
            var domain = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(program);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static void RenameFilterOneInTheSetupWindow()
        {
            var timing = TimingHelperFactory.Create(5);
            var app = new FilterWheelSetupWindowApp("FilterWheelSetup", timing, Ixsalin.Core.ArtemisDLL.Direct, TraceLoggerEmpty.Empty, true);
            timing.Start();
            var manager = app.FilterWheelManager;
            Ixsalin.Image.IDevice wheel = null;
            Core.Poll.Until(() =>
            {
                TimingCycle.Run(timing, () => wheel = manager.FirstOrDefault(d => d.Name == "EFW2/3"));
                return wheel != null;
            });
            TimingCycle.Run(timing, () =>
            {
                manager.SelectedDevice.Value = wheel;
                var filter = manager.FilterWheel.Filters.Values[0];
                filter.Name = "Ha";
                filter.Focus = 42;
                app.OK.Perform();
                app.Shutdown();
            });
            timing.Stop();
        }

        static void ReadFilterOneThroughTheDriver()
        {
            var chooser = new FilterWheelChooser("Test", Ixsalin.Core.ArtemisDLL.Direct, TraceLoggerEmpty.Empty) { FilterWheelName = "EFW2/3", FilterWheelSerial = "EFW0001" };
            Assert.True(chooser.Connect());
            var filter = chooser.FilterWheel.Filters.Values[0];
            AppDomain.CurrentDomain.SetData("result", filter.Name + " " + filter.Focus);
            chooser.Disconnect();
        }

        [Fact]
        public void SelvaRoWheelMoves()
        {
            // Made off xunit's synchronization context, which would wait for the wheel's endless worker.
            var wheel = Task.Run(() => new ASCOM.SelvaRo.FilterWheel { Connected = true }).Result;
            try
            {
                foreach (short target in new short[] { 3, 1 })
                {
                    wheel.Position = target;
                    Core.Poll.Until(() => wheel.Position != -1);
                    Assert.Equal(target, wheel.Position);
                }
            }
            finally
            {
                wheel.Connected = false;
            }
        }

        [Fact]
        public void WheelReadsMinusOneWhileMoving()
        {
            // Made off xunit's synchronization context, which would wait for the wheel's endless worker.
            var wheel = Task.Run(() => new ASCOM.SelmeZa.FilterWheel { Connected = true }).Result;
            try
            {
                Assert.Equal(7, wheel.Names.Length);
                wheel.Position = 4;
                Assert.Equal(-1, wheel.Position);
                var clock = Stopwatch.StartNew();
                while (wheel.Position == -1 && clock.ElapsedMilliseconds < 5000) Thread.Sleep(50);
                Assert.Equal(4, wheel.Position);
                Assert.Throws<ASCOM.InvalidValueException>(() => wheel.Position = 7);
            }
            finally
            {
                wheel.Connected = false;
            }
        }

        [Fact]
        public void RemoverUnregistersItsFilterWheelDriversOnly()
        {
            var helper = new ASCOM.Helper.ProfileClass { DeviceTypeV = "FilterWheel" };
            helper.Register("ASCOM.SelmeZa.FilterWheel", "Ixsalin FilterWheel EFW2");
            helper.Register("ASCOM.Other.FilterWheel", "Other");
            ProgramRunner.Run("ASCOMRemover");
            var left = new Profile().RegisteredDevices("FilterWheel").Cast<KeyValuePair>().Select(kv => kv.Key);
            Assert.Equal(new[] { "ASCOM.Other.FilterWheel" }, left);
        }
    }
}
