using System;
using System.IO;
using System.Linq;
using CameraRegisterService.Core.Defn;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Xunit;

namespace Ixsalin.Tests.Core
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSavedOnShutdownReadBackAfterARestart()
        {
            var dir = ProgramRunner.TempDir();
            try
            {
                var first = new FITSSettings(dir);
                first.UseFilePrefix.Value = true;
                first.FilePrefix.Value = "M31 core";
                first.Shutdown();

                var second = new FITSSettings(dir);
                Assert.True(second.UseFilePrefix.Value);
                Assert.Equal("M31 core", second.FilePrefix.Value);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SettingsSavedOnEachUpdateUntilTheirHolderShutsDown()
        {
            var dir = ProgramRunner.TempDir();
            var file = Path.Combine(dir, "sub", "UserDetails.txt");
            try
            {
                var first = new UserDetails(file);
                Assert.False(File.Exists(file));
                first.SetDetails("Ada", "Lovelace", "ada@example.org", true);
                var read = new UserDetails(file);
                Assert.Equal(new object[] { "Ada", "Lovelace", "ada@example.org", true }, new object[] { read.FirstName, read.LastName, read.Email, read.SignUpForEmail });

                first.Shutdown();
                first.SetRegisterCameras();
                Assert.False(new UserDetails(file).RegisterCameras);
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

        /// <summary>Dusk's save window over an image saver, as the Dusk app builds it.</summary>
        static SettingsEditor SaveWindow(out ImageSaver saver)
        {
            var mmf = new IxsalinMemoryMappedFileFactory("Tests", false);
            var filter = new ImageFilter(new TimingHelper(() => null), OSHelperImageStandard.App, null, mmf, BitmapType.WritableBitmap);
            saver = new ImageSaver("Tests", ProgramRunner.TempDir(), filter, mmf);
            return new SaveWindowVM(saver).SettingsEditor;
        }

        [Fact]
        public void EditorGeneratesItemsFromPropertiesThatReadAndWriteTheObject()
        {
            ImageSaver saver;
            var editor = SaveWindow(out saver);

            // The items, with their properties' names as ids.
            Assert.Equal("FileName:Text FileType:Enum FileTypeFilter:Enum Is8Bit:Bool Mode:Enum ShowDialog:Bool",
                string.Join(" ", editor.Items.Select(i => i.ID + ":" + i.Type).OrderBy(t => t, StringComparer.Ordinal)));
            Assert.Equal("File Name", Item<ISettingsEditorItem>(editor, "FileName").Title);

            Item<ISettingsEditorSimpleEnumItem>(editor, "FileType").Value = ImageSaveType.FIT;
            Item<ISettingsEditorTextItem>(editor, "FileName").Value = "m42";
            Item<ISettingsEditorBoolItem>(editor, "ShowDialog").Value = false;
            Assert.Equal(new object[] { ImageSaveType.FIT, ImageSaveTypeFlags.FIT, "m42", false },
                new object[] { saver.FileType.Value, saver.FileTypeFilter.Value, saver.FileName.Value, saver.ShowDialog.Value });

            // A change in the object shows in its item.
            saver.FileName.Value = "NGC 7000";
            Assert.Equal("NGC 7000", Item<ISettingsEditorTextItem>(editor, "FileName").Value);
        }

        public class FileHolder
        {
            IIxsalinFile dark = new IxsalinFile("a.fit");
            public int Sets;
            public IIxsalinFile Dark { get { return dark; } set { Sets++; dark = value; } }
        }

        [Fact]
        public void PickingAFileInABoundFileItemWritesTheFileBack()
        {
            var holder = new FileHolder();
            var original = holder.Dark;
            new SettingsEditor().AddFileItem("Dark", holder, "Dark");
            holder.Dark.Path.Value = Path.Combine(Path.GetTempPath(), "b.fit");
            Assert.Equal(1, holder.Sets);
            Assert.Same(original, holder.Dark);
        }

        [Fact]
        public void SaveWindowShowsModeAndEightBitOnlyForTheFileTypesThatAllowThem()
        {
            ImageSaver saver;
            var editor = SaveWindow(out saver);
            var items = new[] { "Mode", "Is8Bit", "FileTypeFilter" }.Select(id => Item<ISettingsEditorItem>(editor, id)).ToArray();

            saver.FileType.Value = ImageSaveType.PNG;
            Assert.Equal(new[] { true, true, false }, items.Select(i => i.IsVisible));
            saver.FileType.Value = ImageSaveType.FIT;
            Assert.Equal(new[] { false, false, false }, items.Select(i => i.IsVisible));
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
