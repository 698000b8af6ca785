using System;
using System.Linq;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Core
{
    // Issue 5: the camera SDK layer through ArtemisDLL.Direct and the native stand-in (stubs/native/ArtemisHsc.c).
    public class CameraSdkTests
    {
        static readonly IArtemisDLL Dll = Ixsalin.Core.ArtemisDLL.Direct;

        static IntPtr ConnectCamera()
        {
            Assert.True(Dll.RefreshDevicesCount() >= 1);
            Assert.True(Dll.DeviceIsCamera(0));
            var handle = Dll.Connect(0);
            Assert.NotEqual(IntPtr.Zero, handle);
            return handle;
        }

        [Fact]
        public void CameraIsFoundAndConnectedUnderTheNameAndSerialItListsWith()
        {
            Assert.False(Dll.DeviceIsCamera(1));
            Assert.Equal(IntPtr.Zero, Dll.Connect(1));

            string name, serial, cameraName, cameraSerial;
            Assert.True(Dll.DeviceName(0, out name));
            Assert.True(Dll.DeviceSerial(0, out serial));
            Assert.NotEmpty(name);
            Assert.NotEmpty(serial);

            var handle = ConnectCamera();
            try
            {
                Assert.True(Dll.IsConnected(handle));
                Assert.True(Dll.CameraName(handle, out cameraName));
                Assert.True(Dll.CameraSerialString(handle, out cameraSerial));
                Assert.Equal(name, cameraName);
                Assert.Equal(serial, cameraSerial);
            }
            finally
            {
                Assert.True(Dll.Disconnect(handle));
            }
            Assert.False(Dll.IsConnected(handle));
            Assert.False(Dll.CameraName(handle, out cameraName));
        }

        static unsafe double Expose(IntPtr handle, TimeSpan time, out int[] frame)
        {
            Assert.True(Dll.StartExposure(handle, time));
            Poll.Until(() => Dll.ImageReady(handle));

            int x, y, w, h, binx, biny;
            Assert.True(Dll.GetImageData(handle, out x, out y, out w, out h, out binx, out biny));
            frame = new[] { x, y, w, h, binx, biny };

            var pixels = new ushort[w * h];
            fixed (ushort* p = pixels)
            {
                Assert.False(Dll.GetImageBuffer(handle, p, pixels.Length - 1));
                Assert.True(Dll.GetImageBuffer(handle, p, pixels.Length));
            }
            return pixels.Average(v => (double)v);
        }

        [Fact]
        public void ExposureGivesAFrameOfTheBinnedSubframeWhoseLevelGrowsWithTime()
        {
            var handle = ConnectCamera();
            try
            {
                Assert.True(Dll.Bin(handle, 2, 3));
                Assert.True(Dll.Subframe(handle, 100, 60, 400, 300));

                int[] frame;
                var shortLevel = Expose(handle, TimeSpan.FromMilliseconds(10), out frame);
                Assert.Equal(new[] { 100, 60, 200, 100, 2, 3 }, frame);
                var longLevel = Expose(handle, TimeSpan.FromMilliseconds(150), out frame);
                Assert.Equal(new[] { 100, 60, 200, 100, 2, 3 }, frame);
                Assert.True(longLevel > shortLevel, longLevel + " <= " + shortLevel);

                Assert.True(Dll.Bin(handle, 1, 1));
                Assert.True(Dll.Subframe(handle, 0, 0, 64, 32));
                Expose(handle, TimeSpan.Zero, out frame);
                Assert.Equal(new[] { 0, 0, 64, 32, 1, 1 }, frame);
            }
            finally
            {
                Dll.Disconnect(handle);
            }
        }

        [Fact]
        public void FilterWheelsReachTheSlotAsked()
        {
            var handle = ConnectCamera();
            try
            {
                int n, moving, current, target;
                Assert.True(Dll.DeviceHasFilterWheel(0));
                Assert.True(Dll.FilterWheelMove(handle, 3));
                Poll.Until(() => Dll.FilterWheelInfo(handle, out n, out moving, out current, out target) && moving == 0 && current == 3);
                Assert.False(Dll.FilterWheelMove(handle, 99));
            }
            finally
            {
                Dll.Disconnect(handle);
            }

            Assert.True(Dll.EFWIsPresent(0));
            var wheel = Dll.EFWConnect(0);
            try
            {
                var slots = Dll.EFWNmrPosition(wheel);
                Assert.True(slots > 2);
                Assert.True(Dll.EFWSetPosition(wheel, slots - 2));
                int position;
                bool isMoving;
                Poll.Until(() => Dll.EFWGetPosition(wheel, out position, out isMoving) && !isMoving && position == slots - 2);
                Assert.False(Dll.EFWSetPosition(wheel, slots));
            }
            finally
            {
                Assert.True(Dll.EFWDisconnect(wheel));
            }
        }
    }
}
