using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BrivaRel;
using BrivaRel.Model;
using Ixsalin.Core;
using Ixsalin.Image;
using Xunit;

namespace Ixsalin.Tests.Apps
{
    public class BrivaRelTests
    {
        static IImage Image(int size, ushort value, ushort hot = 0)
        {
            var pixels = Enumerable.Repeat(value, size * size).ToArray();
            if (hot > 0) pixels[size * size / 2] = hot;
            return new MonoImage(new ImageDetails(0, 0, size, size, 1, 1, 1, 1, TimeSpan.Zero, DateTime.Now, 0, 0), pixels);
        }

        static ushort Centre(Processing p) { return p.ProcessedImage.Value.GetMainPixelList()[2, 2]; }

        /// <summary>
        /// Stands in for the WPF side, which does not run under Mono: its file dialogs pick FilePath, and its TIFF
        /// writer and reader (BitmapSaverWPF, TiffToIImageConverterWPF) keep the pixels in the file in FITS form.
        /// </summary>
        class WpfStandIn : IxsalinFileSelectorEmpty, IIxsalinFileSelector, IBitmapSaverPerformer, ITiffToIImageConverter
        {
            public string FilePath;
            public new bool SelectFile(IIxsalinFile file, List<FileType> filter) { file.Path.Value = FilePath; return true; }
            public new bool SelectSaveFile(IIxsalinFile file, List<FileType> filter) { file.Path.Value = FilePath; return true; }
            public bool SaveMono(string path, ImageSaveType type, IMonoImage image)
            {
                Assert.Equal(ImageSaveType.TIFF, type);
                image.Save(path, ImageSaveType.FIT);
                return true;
            }
            public MonoImage ConvertMono(string file) { return (MonoImage)ImageObtainer.Mono.GetImage(file, FileType.FITS); }
            public bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer) { throw new NotSupportedException(); }
            public bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer) { throw new NotSupportedException(); }
            public bool SaveMono(Stream writer, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer) { throw new NotSupportedException(); }
            public bool SaveColour(Stream writer, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer) { throw new NotSupportedException(); }
            public bool SaveColour(string path, ImageSaveType type, IColourImage image) { throw new NotSupportedException(); }
            public IImage Convert(string file) { throw new NotSupportedException(); }
            public ColourImage ConvertColour(string file) { throw new NotSupportedException(); }
        }

        static void Until(TimingHelper timing, Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(5))
                timing.Cycle();
            Assert.True(done());
        }

        [Fact]
        public void TiffTheAppSavedLoadsBackAsTheRawImageAndAsTheDark()
        {
            var dir = ProgramRunner.TempDir();
            var wpf = new WpfStandIn { FilePath = Path.Combine(dir, "Raw.tiff") };
            IxsalinFileSelector.Set(wpf);
            BitmapSaver.SetPerformer(wpf);
            TiffToIImageConverter.Set(wpf);
            try
            {
                var saver = new DemoAppImageSaver(dir, null, null, null);
                saver.UpdateRawImage(Image(5, 500, hot: 9000));
                saver.SaveRaw.Perform();
                // Load Image asks for a plain image (as BrivaRelApp does), Load Dark for a raw one.
                var processing = new Processing(dir, null, "BrivaRelApp");
                processing.UpdateRawImage(ImageObtainer.Mono.GetImage(wpf.FilePath, FileType.IMAGE));
                Assert.Equal(9000, Centre(processing));
                processing.LoadDarkFrame.Perform();
                Assert.Equal(9000, processing.DarkFrameImage.Value.GetMainPixelList()[2, 2]);
            }
            finally
            {
                IxsalinFileSelector.Set(null);
                BitmapSaver.SetPerformer(null);
                TiffToIImageConverter.Set(null);
            }
        }

        [Fact]
        public void LoopOfFramesOnTheStandInCameraGivesARate()
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, ProgramRunner.TempDir());
            var timing = new TimingHelper(null);
            var app = new SimpleCameraApp("BrivaRelApp", IxsalinApplicationType.WPF, timing);
            var stats = new BrivaRelAppStats(app.ActiveCamera);
            Until(timing, () => app.ActiveCamera.Connection.IsConnected.Value);
            app.ActiveCamera.ExposureMode.Value = CameraExposureMode.LiveStream;
            app.ActiveCamera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(10);
            app.ActiveCamera.StartStopImage.On.Perform();
            Until(timing, () => stats.FPSImageGenerated.Value > 0);
            app.ActiveCamera.StopExposure();
            app.Shutdown();
        }

        [Fact]
        public void DarkSubtractionAndFiltersProcessTheRawImage()
        {
            var processing = new Processing(ProgramRunner.TempDir(), null, "BrivaRelApp");
            var raw = Image(5, 500, hot: 9000);
            processing.UpdateRawImage(raw);
            processing.DarkFrameImage.Value = Image(5, 100);
            processing.DoDarkSubtraction.Value = true;
            Assert.Equal(420, processing.ProcessedImage.Value.GetMainPixelList()[0, 0]);
            Assert.Equal(8920, Centre(processing));

            processing.DoHotPixelRemoval.Value = true;
            Assert.Equal(420, Centre(processing));
            processing.VarianceFilter.Value = true;
            Assert.Equal(0, Centre(processing));
            Assert.Equal(9000, raw.GetMainPixelList()[2, 2]);
        }

        [Fact]
        public void DarkFrameOfAnotherSizeIsNotSubtracted()
        {
            var processing = new Processing(ProgramRunner.TempDir(), null, "BrivaRelApp");
            processing.UpdateRawImage(Image(5, 500));
            processing.DoDarkSubtraction.Value = true;
            processing.DarkFrameImage.Value = Image(4, 100);
            Assert.Equal(500, Centre(processing));
            processing.ClearDarkFrame.Perform();
            Assert.Null(processing.DarkFrameImage.Value);
        }
    }
}
