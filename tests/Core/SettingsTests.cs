using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Xunit;

namespace Ixsalin.Tests.Core
{
    public class CaptureSettings : BaseSimpleUpdatable
    {
        public int Frames { get; set; }
        public double Gain { get; set; }
        public string Target { get; set; } = "none";
        public bool Cooling { get; set; }
        public SettingsMode Mode { get; set; }
        public TimeSpan Exposure { get; set; }
        public ISetableSmartHandler<int> Offset { get; } = new SmartHandler<int>(10);
        public ISmartRangeInt Binning { get; } = SmartRangeInt.CreateLinear(1, 4, 1, 1);

        public void Fill(int frames)
        {
            Frames = frames;
            Gain = 2.75;
            Target = "M31 core";
            Cooling = true;
            Mode = SettingsMode.Planetary;
            Exposure = TimeSpan.FromMilliseconds(1500);
            Offset.Value = 42;
            Binning.Value.Value = 3;
        }

        public override string ToString()
        {
            return string.Join("|", Frames, Gain.ToString(CultureInfo.InvariantCulture), Target, Cooling, Mode,
                Exposure, Offset.Value, Binning.Value.Value);
        }
    }

    public class EditorSettings : BaseSimpleUpdatable, ISettings
    {
        bool cooling;
        string target = "M31";
        SettingsMode mode;

        public bool Cooling { get { return cooling; } set { if (Tools.Update(ref cooling, value, null)) FireUpdated(); } }
        public string Target { get { return target; } set { if (Tools.Update(ref target, value, null)) FireUpdated(); } }
        public SettingsMode Mode { get { return mode; } set { if (Tools.Update(ref mode, value, null)) FireUpdated(); } }
        public ISetableSmartHandler<bool> AutoSave { get; } = new SmartHandler<bool>(false);
        public ISetableSmartHandler<string> Observer { get; } = new SmartHandler<string>("me");
        public ISetableSmartHandler<SettingsMode> NextMode { get; } = new SmartHandler<SettingsMode>(SettingsMode.Finder);
        public ISmartHandler<double> Temperature { get; } = new SmartHandler<double>(-10);
        public ISmartRangeInt Binning { get; } = SmartRangeInt.CreateLinear(1, 4, 1, 1);
        public int Frames { get; set; }
    }

    // Issue 4: persistence, the settings editor, and the statistics and histogram helpers.
    public class SettingsTests
    {
        class SaveOnShutdownHolder : BaseListener
        {
            public readonly CaptureSettings Settings;

            public SaveOnShutdownHolder()
            {
                Settings = AddSaveFile(new CaptureSettings(), "Tests", "Capture.xml");
            }
        }

        class SaveOnUpdateHolder : BaseSimpleUpdatable
        {
            public readonly CaptureSettings Settings = new CaptureSettings();

            public SaveOnUpdateHolder(string file)
            {
                SaveOnUpdate(Settings, file);
            }
        }

        class Factory : ISettingsFactory<CaptureSettings>
        {
            public CaptureSettings CreateDefault() { return new CaptureSettings(); }
            public CaptureSettings CreatePreset(SettingsMode mode) { return new CaptureSettings { Frames = 100 + (int)mode }; }
        }

        [Fact]
        public void SettingsSavedOnShutdownReadBackAfterARestart()
        {
            var dir = ProgramRunner.TempDir();
            var previous = Environment.GetEnvironmentVariable(Tools.DataDirVariable);
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, dir);
            try
            {
                var first = new SaveOnShutdownHolder();
                var defaults = first.Settings.ToString();
                first.Settings.Fill(7);
                first.Shutdown();
                Assert.Single(Directory.GetFiles(dir, "Capture.xml", SearchOption.AllDirectories));

                var second = new SaveOnShutdownHolder();
                Assert.NotEqual(defaults, second.Settings.ToString());
                Assert.Equal(first.Settings.ToString(), second.Settings.ToString());
            }
            finally
            {
                Environment.SetEnvironmentVariable(Tools.DataDirVariable, previous);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SettingsSavedOnEachUpdateUntilTheirHolderShutsDown()
        {
            var dir = ProgramRunner.TempDir();
            var file = Path.Combine(dir, "sub", "Capture.xml");
            try
            {
                var first = new SaveOnUpdateHolder(file);
                first.Settings.Fill(7);
                Assert.False(File.Exists(file));
                first.Settings.FireUpdated();
                Assert.Equal(first.Settings.ToString(), new SaveOnUpdateHolder(file).Settings.ToString());

                first.Shutdown();
                first.Settings.Frames = 99;
                first.Settings.FireUpdated();
                Assert.Equal(7, new SaveOnUpdateHolder(file).Settings.Frames);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SettingsManagerKeepsOneSettingsObjectPerModeAcrossARestart()
        {
            var dir = ProgramRunner.TempDir();
            try
            {
                var first = new SettingsManager<CaptureSettings>(dir, new Factory());
                Assert.Equal(100, first.Current.Frames);
                var edited = new CaptureSettings();
                edited.Fill(7);
                first.SetCurrent(edited);
                first.Shutdown();

                var second = new SettingsManager<CaptureSettings>(dir, new Factory());
                Assert.Equal(edited.ToString(), second.Current.ToString());
                second.Mode = SettingsMode.Camera;
                Assert.Equal(101, second.Current.Frames);
                second.Mode = SettingsMode.Finder;
                Assert.Equal(edited.ToString(), second.Current.ToString());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        static T Item<T>(SettingsEditor editor, string id) where T : class, ISettingsEditorItem
        {
            return (T)editor.Items.Single(i => i.ID == id);
        }

        [Fact]
        public void EditorGeneratesItemsFromPropertiesThatReadAndWriteTheObject()
        {
            var settings = new EditorSettings();
            var editor = new SettingsEditor(settings, true);

            // Every property but the plain int gets an item, with the property's name as its id.
            Assert.Equal("AutoSave:Bool Binning:SmartRangeInt Cooling:Bool Mode:Enum NextMode:Enum Observer:Text Target:Text Temperature:Text",
                string.Join(" ", editor.Items.Select(i => i.ID + ":" + i.Type).OrderBy(t => t, StringComparer.Ordinal)));
            Assert.Equal("Auto Save", Item<ISettingsEditorItem>(editor, "AutoSave").Title);

            Item<ISettingsEditorBoolItem>(editor, "Cooling").Value = true;
            Item<ISettingsEditorTextItem>(editor, "Target").Value = "M42";
            Item<ISettingsEditorSimpleEnumItem>(editor, "Mode").Value = SettingsMode.Camera;
            Item<ISettingsEditorBoolItem>(editor, "AutoSave").Value = true;
            Item<ISettingsEditorTextItem>(editor, "Observer").Value = "you";
            Item<ISettingsEditorSimpleEnumItem>(editor, "NextMode").Value = SettingsMode.Video;
            Assert.True(settings.Cooling);
            Assert.Equal("M42", settings.Target);
            Assert.Equal(SettingsMode.Camera, settings.Mode);
            Assert.True(settings.AutoSave.Value);
            Assert.Equal("you", settings.Observer.Value);
            Assert.Equal(SettingsMode.Video, settings.NextMode.Value);
            Assert.Same(settings.Binning, Item<ISettingsEditorSmartRangeIntValueItem>(editor, "Binning").Range);

            // An ISettings object that reports a change has its bound items refreshed.
            settings.Target = "NGC 7000";
            Assert.Equal("NGC 7000", Item<ISettingsEditorTextItem>(editor, "Target").Value);
        }

        [Fact]
        public void EditorVisibilityAndEnabledRulesFollowTheirValues()
        {
            var settings = new EditorSettings();
            var editor = new SettingsEditor(settings, true);
            ISetableSmartHandler<bool> canEditMode = new SmartHandler<bool>(false);
            ISetableSmartHandler<bool> showObserver = new SmartHandler<bool>(true);

            Assert.NotNull(editor.SetVisibilityFunction("Target", () => settings.Cooling));
            editor.SetEnabledFunction("Cooling", () => settings.Target != "locked");
            editor.SetEnabledFunction("Mode", canEditMode);
            editor.SetVisibilityFunction("Observer", showObserver);
            Assert.Null(editor.SetVisibilityFunction("Missing", () => true));

            var target = Item<ISettingsEditorItem>(editor, "Target");
            var cooling = Item<ISettingsEditorItem>(editor, "Cooling");
            var mode = Item<ISettingsEditorItem>(editor, "Mode");
            var observer = Item<ISettingsEditorItem>(editor, "Observer");
            Assert.Equal(new[] { false, true, false, true }, new[] { target.IsVisible, cooling.CanEdit, mode.CanEdit, observer.IsVisible });

            settings.Cooling = true;
            settings.Target = "locked";
            canEditMode.Value = true;
            showObserver.Value = false;
            Assert.Equal(new[] { true, false, true, false }, new[] { target.IsVisible, cooling.CanEdit, mode.CanEdit, observer.IsVisible });

            // Setting a function again for the same item replaces the old one at once.
            editor.SetVisibilityFunction("Target", () => false);
            Assert.False(target.IsVisible);
        }

        [Fact]
        public void HistogramCountsValuesIntoBucketsAndFindsItsRangeAndPeak()
        {
            var histogram = new Histogram(4);
            foreach (var value in new[] { 0, 1, 5, 6, 7, 20 })
                histogram.AddData(value);
            Assert.Equal(new[] { 2, 3, 0, 0, 0, 1 }, histogram.Buckets.Take(6));
            Assert.Equal(0, histogram.StartOfData);
            Assert.Equal(20, histogram.EndOfData);
            int peak;
            Assert.Equal(1, histogram.MaxBucket(out peak));
            Assert.Equal(3, peak);

            var other = new Histogram(4);
            other.AddData(6);
            var combined = Histogram.CombineHistograms(new SimpleArray<IHistogram>(histogram, other));
            Assert.Equal(new[] { 2, 4, 0, 0, 0, 1 }, combined.Buckets.Take(6));
            Assert.Throws<ArgumentException>(() => Histogram.CombineHistograms(new SimpleArray<IHistogram>(histogram, new Histogram(8))));
        }

        [Fact]
        public void HistogramOfAnImageLeavesOutItsMargins()
        {
            // A 12 x 4 image whose margin of one pixel holds 1000; inside, row 1 is 3, 11, ..., 75
            // (one per bucket of 8) and row 2 is all 17 (bucket 2).
            var pixels = Enumerable.Repeat((ushort)1000, 48).ToArray();
            for (var x = 1; x <= 10; x++)
            {
                pixels[12 + x] = (ushort)(8 * (x - 1) + 3);
                pixels[24 + x] = 17;
            }
            var histogram = new Histogram(8);
            using (var pointer = new SafeUShortPointer(pixels))
            {
                histogram.AddSelectedData(pointer, 12, 4, 1, 1);
                histogram.AddSelectedData(pointer, 12, 4, 1, 1, true);
            }

            Assert.Equal(new[] { 0, 1, 11, 1, 1, 1, 1, 1, 1, 1, 0 }, histogram.Buckets.Take(11));
            Assert.Equal(0, histogram.Buckets[1000 / 8]);
            Assert.Equal(8, histogram.StartOfData);
            Assert.Equal(72, histogram.EndOfData);
            Assert.Equal(2, histogram.MaxBucket());
        }

        enum Section { Read, Write }

        [Fact]
        public void PerformanceSectionsKeepTheStatisticsOfTheirTimings()
        {
            var performance = new Performance();
            performance.AddSections<Section>();
            var read = (PerformanceSection)performance.Find(Section.Read);
            foreach (var (start, stop) in new[] { (10, 20), (0, 20), (5, 35) })
            {
                read.Start(TimeSpan.FromMilliseconds(start));
                read.Stop(TimeSpan.FromMilliseconds(stop));
            }
            var stats = read.Stats;
            Assert.Equal(new[] { 3, 20, 10, 10, 30 }, new[] { stats.Count, stats.Mean, stats.SD, stats.Min, stats.Max }.Select(v => (int)Math.Round(v)));

            // A section that is not there is not timed, but its function still runs.
            Assert.Equal(42, performance.TimeFunction(SettingsMode.Video, () => 42));
            Assert.Null(performance.Find(SettingsMode.Video));
            Assert.Equal(7, performance.TimeFunction(Section.Write, () => 7));
            Assert.Equal(1, performance.Find(Section.Write).Stats.Count);

            performance.Reset();
            Assert.Equal(0, read.Stats.Count);
            Assert.Equal(-1, read.LastRunTime);
        }
    }
}
