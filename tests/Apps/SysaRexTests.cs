using System;
using Ixsalin.Core;
using Ixsalin.Image;
using Xunit;

namespace Ixsalin.Tests.Apps
{
    public class SysaRexTests
    {
        [Fact]
        public void ColumnListIsWrittenToTheCameraAndReadBack()
        {
            var dll = Ixsalin.Core.ArtemisDLL.Direct;
            dll.RefreshDevicesCount();
            IntPtr handle = dll.Connect(0);
            try
            {
                var repair = new CameraColumnRepair(dll);
                repair.SetHandle(handle);
                Assert.True(repair.HasColumnRepair.Value);
                repair.Columns.Value = new SimpleArray<int>(new[] { 12, 40 });
                repair.FixColumns.Value = true;

                var again = new CameraColumnRepair(dll);
                again.SetHandle(handle);
                Assert.Equal(new[] { 12, 40 }, again.Columns.Value);
                Assert.True(again.FixColumns.Value);
            }
            finally
            {
                dll.Disconnect(handle);
            }
        }
    }
}
