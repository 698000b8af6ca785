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

        [Fact]
        public void AppStartsInFinderModeWithItsPreset()
        {
            Action tick;
            var app = Start(ProgramRunner.TempDir(), out tick);
            Assert.Equal(SettingsMode.Finder, app.Settings.Mode.Value);
            Assert.Equal(4, app.Settings.Settings.ExposureSettings.Binning.Value.Value);
            app.Shutdown();
        }
    }
}
