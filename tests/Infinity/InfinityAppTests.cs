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

        class ToolTips : IToolTipControl
        {
            public ISetableSmartHandler<bool> ShowToolTip { get; } = new SmartHandler<bool>(true);
        }

        internal static InfinityApp Start(string dataDir, out Action tick)
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, dataDir);
            var ticks = new Ticks();
            var timing = new TimingHelper(() => ticks);
            var app = new InfinityApp(timing, OSHelperImageStandard.App, new ToolTips());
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

        // Writes frames of the given exposure for the demo cam to replay.
        static string ReplayFrames(string dir, int count, double seconds)
        {
            var replay = Directory.CreateDirectory(Path.Combine(dir, "Replay")).FullName;
            for (var i = 0; i < count; i++)
            {
                var pixels = new ushort[64 * 48];
                for (var p = 0; p < pixels.Length; p++) pixels[p] = (ushort)(1000 * (i + 1) + p % 64);
                new MonoImage(new ImageDetails(0, 0, 64, 48, 1, 1, 3.0, 3.0, TimeSpan.FromSeconds(seconds), DateTime.Now, 0, 0, null, 20, 3, -5.0, null), pixels)
                    .Save(Path.Combine(replay, "f" + i + ".fit"), ImageSaveType.FIT);
            }
            return replay;
        }

        [Fact]
        public void ReplayPlaysFitFilesThroughTheStackerAndTheFilter()
        {
            var dir = ProgramRunner.TempDir();
            Action tick;
            var app = Start(dir, out tick);
            var replay = ReplayFrames(dir, 3, 0.1);

            app.Settings.Mode.Value = SettingsMode.Replay;
            app.SetToDemoCam();
            // Replay keeps the stacking of the mode before it, and Finder's stacks nothing.
            app.ImageStacker.StackImage.Value = true;
            app.ReplayControl.ReplayDir.Path.Value = replay;
            app.DemoCam.IgnoreExposureTime.Value = true;
            app.ActiveCamera.StartExposure();
            // Every file reaches the stacker (starless frames are not aligned, so not added) and the filter.
            Until(tick, () => app.ImageStacker.Stats.NmrImages + app.ImageStacker.Stats.NmrNotStacked == 3 && app.ImageFilter.PreFilter.Value != null);
            Assert.Equal(64, app.ImageFilter.PreFilter.Value.Details.Width);
            app.Shutdown();
        }

        [Fact]
        public void AfterReplayFinderRunsAtItsOwnPreset()
        {
            var dir = ProgramRunner.TempDir();
            Action tick;
            var app = Start(dir, out tick);
            Until(tick, () => app.ActiveCamera.Connection.IsConnected.Value);
            // The window sets the mode while the camera is active: before going to the demo cam, after coming back.
            app.Settings.Mode.Value = SettingsMode.Replay;
            app.SetToDemoCam();
            app.ReplayControl.ReplayDir.Path.Value = ReplayFrames(dir, 2, 2.5);
            Assert.Equal(TimeSpan.FromSeconds(2.5), app.Settings.Settings.DemoCamExposureSettings.ExposureTime.Value.Value);
            app.RevertFromDemoCam();
            app.Settings.Mode.Value = SettingsMode.Finder;
            app.Shutdown();

            app = Start(dir, out tick);
            Until(tick, () => app.ActiveCamera.Connection.IsConnected.Value);
            Assert.Equal(1.0, app.Settings.Settings.ExposureSettings.ExposureSecs.Value.Value);
            Assert.Equal(4, app.ActiveCamera.XBin.Value.Value);
            app.Shutdown();
        }

        // Replay with stacking on, frames stacked as they are (the frames hold no stars to align on).
        static InfinityApp StartReplay(string dir, out Action tick)
        {
            var app = Start(dir, out tick);
            app.Settings.Mode.Value = SettingsMode.Replay;
            app.SetToDemoCam();
            app.ImageStacker.StackImage.Value = true;
            app.ImageStacker.UseImageAligner.Value = false;
            app.ReplayControl.ReplayDir.Path.Value = ReplayFrames(dir, 4, 0.1);
            return app;
        }

        [Fact]
        public void SteppingBackInReplayRestartsTheStack()
        {
            Action tick;
            var app = StartReplay(ProgramRunner.TempDir(), out tick);
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 1);
            app.ReplayControl.File.GoForward.Perform();
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 2);
            app.ReplayControl.File.GoForward.Perform();
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 3);
            app.ReplayControl.File.GoBack.Perform();
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 1);
            app.Shutdown();
        }

        [Fact]
        public void RevertKeepsLaterFramesStacking()
        {
            Action tick;
            var app = StartReplay(ProgramRunner.TempDir(), out tick);
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 1);
            app.ReplayControl.File.GoForward.Perform();
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 2 && app.ImageStacker.RemoveImage.CanPerform.Value);
            app.ImageStacker.RemoveImage.Perform();
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 1);
            app.ReplayControl.File.GoForward.Perform();
            Until(tick, () => app.ImageStacker.Stats.NmrImages == 2);
            app.Shutdown();
        }

        [Fact]
        public void VideoStacksTheCameraFrames()
        {
            Action tick;
            var app = Start(ProgramRunner.TempDir(), out tick);
            Until(tick, () => app.ActiveCamera.Connection.IsConnected.Value);
            app.Settings.Mode.Value = SettingsMode.Video;
            Assert.True(app.ImageStacker.InfiniteStacking.Value);
            // The SDK stand-in's frames hold no stars to align on.
            app.ImageStacker.UseImageAligner.Value = false;
            app.Settings.Settings.ExposureSettings.ExposureSecs.Value.Value = 0.1;
            app.ActiveCamera.ExposureMode.Value = CameraExposureMode.LiveStream;
            app.ActiveCamera.StartExposure();
            Until(tick, () => app.ImageStacker.Stats.NmrImages >= 2);
            app.Shutdown();
        }

        [Fact]
        public void ARecordingWritesTheModesSettingsBesideItsFrames()
        {
            var dir = ProgramRunner.TempDir();
            Action tick;
            var app = Start(dir, out tick);
            Until(tick, () => app.ActiveCamera.Connection.IsConnected.Value);
            // As the folder dialog sets it.
            app.RecordControl.RecordDir.Path.Value = Path.Combine(dir, "Recording");
            app.RecordControl.IsRecording.Value = true;
            app.Settings.Settings.ExposureSettings.ExposureSecs.Value.Value = 0.1;
            app.ActiveCamera.StartExposure();
            var settings = Path.Combine(dir, "Recording", "Settings");
            Until(tick, () => Directory.Exists(settings) && Directory.GetFiles(settings, "Settings *.txt").Length > 0);
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(dir, "Recording"), "*.fit"));
            Assert.Contains("<AutoRangeType>ConvolutionTemporalLinear</AutoRangeType>", File.ReadAllText(Directory.GetFiles(settings)[0]));
            app.Shutdown();
        }

        [Fact]
        public void EachModeKeepsItsSettingsOverARestartAndAResetRestoresThePreset()
        {
            var dir = ProgramRunner.TempDir();
            Action tick;
            var app = Start(dir, out tick);
            app.Settings.Mode.Value = SettingsMode.Video;
            app.Settings.Settings.ImageSettings.AutoRange.Value = false;
            app.Settings.Mode.Value = SettingsMode.Finder;
            Assert.True(app.Settings.Settings.ImageSettings.AutoRange.Value);
            app.Shutdown();

            app = Start(dir, out tick);
            Assert.True(app.Settings.Settings.ImageSettings.AutoRange.Value);
            app.Settings.Mode.Value = SettingsMode.Video;
            Assert.False(app.Settings.Settings.ImageSettings.AutoRange.Value);

            app.Settings.Settings.AdvancedSettings.ResetAllSettings.Perform();
            Assert.True(app.Settings.Settings.ImageSettings.AutoRange.Value);
            Assert.Equal(AutoRangeCalculatorType.ConvolutionTemporalCameraResponse, app.Settings.Settings.ImageSettings.AutoRangeType.Value);
            app.Shutdown();
        }

        [Fact]
        public void LongExposureStaysOffWhenAModeFileTurnsItOn()
        {
            var dir = ProgramRunner.TempDir();
            Action tick;
            Start(dir, out tick).Shutdown();
            var file = Path.Combine(dir, "AppData", "Ixsalin", "Infinity", "Settings", "Finder", "Settings.txt");
            var text = File.ReadAllText(file);
            Assert.Contains("<AllowLongExposure>False</AllowLongExposure>", text);
            File.WriteAllText(file, text.Replace(">False</AllowLongExposure>", ">True</AllowLongExposure>"));

            var app = Start(dir, out tick);
            Assert.False(app.Settings.Settings.ExposureSettings.AllowLongExposure.Value);
            app.Shutdown();
        }

        [Fact]
        public void CopiedSettingsWithALongExposureKeepTheExposure()
        {
            Action tick;
            var app = Start(ProgramRunner.TempDir(), out tick);
            var details = new ExposureSettingsDetails();
            details.AllowLongExposure.Value = true;
            details.ExposureSecs.Value.Value = 300;

            ((global::Infinity.Model.InfinitySettings)app.Settings.Settings).SetExposureSettings(details);
            Assert.Equal(300.0, app.Settings.Settings.ExposureSettings.ExposureSecs.Value.Value);
            app.Shutdown();
        }

        [Fact]
        public void AModeWhoseFileCannotBeReadKeepsItsPreset()
        {
            var dir = ProgramRunner.TempDir();
            Action tick;
            Start(dir, out tick).Shutdown();
            var settings = Path.Combine(dir, "AppData", "Ixsalin", "Infinity", "Settings");
            Assert.True(File.Exists(Path.Combine(settings, "Finder", "Settings.txt")));
            var file = Path.Combine(Directory.CreateDirectory(Path.Combine(settings, "Video")).FullName, "Settings.txt");
            File.WriteAllText(file, "<Settings><ImageSettings>");

            var app = Start(dir, out tick);
            app.Settings.Mode.Value = SettingsMode.Video;
            Assert.Equal(AutoRangeCalculatorType.ConvolutionTemporalCameraResponse, app.Settings.Settings.ImageSettings.AutoRangeType.Value);
            app.Shutdown();
        }
    }
}
