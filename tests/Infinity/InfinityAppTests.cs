using System;
using System.IO;
using Infinity;
using Ixsalin.Core;
using Ixsalin.Image;
using Xunit;

namespace Ixsalin.Tests.Infinity
{
    public class InfinityAppTests
    {
        // The app's clock, ticked by the test.
        class Ticks : IIxsalinTimerManager
        {
            public event EventHandler Fired;
            public void Shutdown() { }
            public void Tick() { Fired?.Invoke(this, EventArgs.Empty); }
        }

        internal static InfinityApp Start(string dataDir, out Action tick)
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, dataDir);
            var ticks = new Ticks();
            var timing = new TimingHelper(() => ticks);
            var app = new InfinityApp(timing, OSHelperImageStandard.App);
            timing.Start();
            tick = ticks.Tick;
            return app;
        }

        internal static void Until(Action tick, Func<bool> done)
        {
            for (var i = 0; i < 400 && !done(); i++)
            {
                tick();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done());
        }

        [Fact]
        public void AppStartsInFinderModeWithItsPreset()
        {
            Action tick;
            var app = Start(ProgramRunner.TempDir(), out tick);
            Assert.Equal(SettingsMode.Finder, app.Settings.Mode.Value);
            Until(tick, () => app.ActiveCamera.Connection.IsConnected.Value);
            Assert.Equal("1001", app.ActiveCamera.SerialNumber.Value);
            Assert.Equal(4, app.Settings.Settings.ExposureSettings.Binning.Value.Value);
            app.Shutdown();
        }
    }
}
