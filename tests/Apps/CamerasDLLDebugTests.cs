using System;
using System.IO;
using Ixsalin.Core;
using IxsalinCamerasDLLDebug.Model;
using Xunit;

namespace Ixsalin.Tests.Apps
{
    public class CamerasDLLDebugTests
    {
        [Fact]
        public void DebugSettingIsWrittenAndReadBack()
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, ProgramRunner.TempDir());
            var app = new IxsalinCamerasDLLDebugApp();
            Assert.False(app.AllowDebugToggle.IsOn.Value);
            app.AllowDebugToggle.Toggle.Perform();

            string file = Path.Combine(Tools.GetLocalAppDataDir("IxsalinCamerasDLL"), "DebugSettings.txt");
            Assert.Equal("AllowDebug\tTrue", File.ReadAllText(file).Trim());
            Assert.True(new IxsalinCamerasDLLDebugApp().AllowDebugToggle.IsOn.Value);
        }

        [Fact]
        public void OddLinesLeaveTheSettingAlone()
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, ProgramRunner.TempDir());
            string file = Path.Combine(Tools.GetLocalAppDataDir("IxsalinCamerasDLL"), "DebugSettings.txt");
            File.WriteAllText(file, "AllowDebug\tTrue\tx\nAllowDebug\tyes\nOther\tTrue\n");
            Assert.False(new IxsalinCamerasDLLDebugApp().AllowDebugToggle.IsOn.Value);
        }
    }
}
