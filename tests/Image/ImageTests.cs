using System;
using System.IO;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Xunit;

namespace Ixsalin.Tests.Image
{
    public class FitsTests
    {
        [Fact]
        public void FitsFileWrittenAndReadBackKeepsPixelsAndHeader()
        {
            var details = T.Details(40, 30, gain: 7, ccdTemp: -10.5);
            var pixels = T.Frame(40, 30, (x, y) => 1000 + x * 31 + y * 7);
            var image = new MonoImage(details, pixels);
            var path = Path.Combine(T.Dir(), "a.fit");
            // written where the decimal separator is a comma, read where it is a point
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { image.Save(path, ImageSaveType.FIT); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            ushort[] raw = null;

            var read = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadImage(path, ref raw, -1);
            var d = read.Details;
            Assert.Equal(ImageType.Mono, read.Type);
            Assert.Equal(pixels, ((IMonoImage)read).Pixels.ClonePixels());
            Assert.Equal(new object[] { 40, 30, 2, 2, 5.0, 3.0, (ushort?)7, (ushort?)20, (ushort?)3, -5.0, -10.5, details.DateObs },
                new object[] { d.Width, d.Height, d.XBin, d.YBin, d.ExposureTime.TotalSeconds, d.XPixelMicrons, d.Gain, d.Offset, d.Filter, d.SetTemp, d.CCDTemp, d.DateObs });
        }

        [Fact]
        public void RawColourFrameSavedAsFitsReadsBackAsColour()
        {
            var path = Path.Combine(T.Dir(), "c.fit");
            var pixels = T.Frame(40, 30, (x, y) => 500 + x + 100 * (y % 2));
            RawImage.CreateColour(T.Details(40, 30, bin: 1), pixels, BinningInfo.Standard).SaveFITS(path);

            var read = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadRawImage(path);
            Assert.Equal(ImageType.Colour, read.Type);
            Assert.Equal(pixels, read.Pixels.ClonePixels());
        }

        [Fact]
        public void FilesThatCannotBeReadGiveNoImage()
        {
            var dir = T.Dir();
            var path = Path.Combine(dir, "a.fit");
            new MonoImage(T.Details(40, 30), T.Frame(40, 30, (x, y) => x)).Save(path, ImageSaveType.FIT);
            var bytes = File.ReadAllBytes(path);
            File.WriteAllBytes(Path.Combine(dir, "header.fit"), bytes.Take(400).ToArray());
            File.WriteAllBytes(Path.Combine(dir, "pixels.fit"), bytes.Take(3000).ToArray());
            var reader = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty);
            ushort[] raw = null;

            Assert.All(new[] { "none.fit", "header.fit", "pixels.fit" }, f => Assert.Null(reader.ReadImage(Path.Combine(dir, f), ref raw)));
        }

        [Fact]
        public void HeaderThatFillsItsBlockExactlyIsFollowedByThePixels()
        {
            // 35 cards and END make one whole 2880-byte block; the pixels start in the next one
            var cards = new[] { "SIMPLE  =                    T", "BITPIX  =                   16", "NAXIS   =                    2",
                "NAXIS1  =                    4", "NAXIS2  =                    2", "BZERO   =                32768", "BSCALE  =                    1" }
                .Concat(Enumerable.Repeat("COMMENT", 28)).Concat(new[] { "END" }).Select(c => c.PadRight(80));
            var pixels = new ushort[] { 1, 2, 3, 4, 500, 600, 700, 40000 };
            var bytes = System.Text.Encoding.ASCII.GetBytes(string.Concat(cards))
                .Concat(pixels.SelectMany(p => new[] { (byte)((p - 32768) >> 8), (byte)(p - 32768) })).ToList();
            bytes.AddRange(new byte[5760 - bytes.Count]);
            var path = Path.Combine(T.Dir(), "block.fit");
            File.WriteAllBytes(path, bytes.ToArray());
            ushort[] raw = null;

            var read = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadImage(path, ref raw, -1);
            Assert.Equal(pixels, ((IMonoImage)read).Pixels.ClonePixels());
        }

        [Fact]
        public void EightBitFitsKeepsItsBytesUnshiftedInWholeBlocks()
        {
            var path = Path.Combine(T.Dir(), "8.fit");
            new MonoImage(T.Details(40, 30), T.Frame(40, 30, (x, y) => 256 * x)).Save(path, null, ImageSaveType.FIT, true);
            var bytes = File.ReadAllBytes(path);
            var header = new FITSHeader();
            for (int i = 0; header.TryAddLine(System.Text.Encoding.ASCII.GetString(bytes, i, 80)) != FITSHeaderAddStatus.End; i += 80) { }

            Assert.Equal(new object[] { 8, 0.0, 0, (byte)39 }, new object[] { header.NmrDataBits, header.BZero, bytes.Length % 2880, bytes[2880 + 39] });
        }

        [Fact]
        public void FitsDataThatFillsWholeBlocksGetsNoExtraBlock()
        {
            // 36 x 40 pixels of 16 bits, and 48 x 60 of 8 bits, each fill one 2880-byte block
            var dir = T.Dir();
            new MonoImage(T.Details(36, 40), T.Frame(36, 40, (x, y) => x)).Save(Path.Combine(dir, "16.fit"), ImageSaveType.FIT);
            RawImage.CreateMono(T.Details(48, 60), T.Frame(48, 60, (x, y) => x), BinningInfo.Standard).SaveFITS(Path.Combine(dir, "8.fit"), true);

            Assert.All(new[] { "16.fit", "8.fit" }, f => Assert.Equal(5760L, new FileInfo(Path.Combine(dir, f)).Length));
        }

        [Fact]
        public void FitsFileThatAnotherProgramHasOpenForReadingStillReads()
        {
            var path = Path.Combine(T.Dir(), "open.fit");
            var pixels = T.Frame(40, 30, (x, y) => 1000 + x);
            new MonoImage(T.Details(40, 30), pixels).Save(path, ImageSaveType.FIT);

            using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var read = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadRawImage(path, new PixelList());
                Assert.Equal(pixels, read.Pixels.ClonePixels());
            }
        }
    }

    public class ProcessingTests
    {
        [Fact]
        public void RawFramesGoThroughProcessorAndFilterToMonoAndDebayeredValues()
        {
            T.Dir();
            var timing = T.Timing();
            var mmf = new IxsalinMemoryMappedFileFactory("Tests", false);
            var processor = new ImageProcessor(timing, new AutoSaverBase(), mmf);
            var filter = new ImageFilter(timing, OSHelperImageStandard.App, null, mmf, BitmapType.WritableBitmap);
            processor.Image.Updated += () => filter.Update(processor.Image.Value);
            filter.Filters.PixelStretcher.Black.Value.Value = 1000;
            filter.Filters.PixelStretcher.White.Value.Value = 5000;
            filter.Filters.ColourBalance.ColourBalanceType.Value = AutoColourBalanceCalculatorType.Manual;

            // mono: left half under the black level, right half over the white level
            processor.Update(RawImage.CreateMono(T.Details(8, 4, bin: 1), T.Frame(8, 4, (x, y) => x < 4 ? 500 : 6000), BinningInfo.Standard));
            var bytes = T.Bitmap(timing, filter, ImageType.Mono);
            var mono = (IMonoImage)processor.Image.Value;
            Assert.Equal(6000, mono.Pixels[5, 2]);
            Assert.Equal(new byte[] { 0, 0, 0, 255, 255, 255 }, bytes.Skip(54 + 9).Take(6));

            // colour: an RGGB mosaic of red 4000, green 2000, blue 600 debayers to those values at every pixel
            processor.Update(RawImage.CreateColour(T.Details(8, 4, bin: 1), T.Frame(8, 4, (x, y) => x % 2 == 0 && y % 2 == 0 ? 4000 : x % 2 == 1 && y % 2 == 1 ? 600 : 2000), BinningInfo.Standard));
            bytes = T.Bitmap(timing, filter, ImageType.Colour);
            var colour = (IColourImage)processor.Image.Value;
            Assert.All(new[] { colour.RedPixels, colour.GreenPixels, colour.BluePixels }.Zip(new[] { 4000, 2000, 600 }, (p, v) => p.ClonePixels().All(q => Math.Abs(q - v) <= 1)), Assert.True);
            Assert.Equal(new byte[] { 0, 64, 191 }, bytes.Skip(54).Take(3));

            // rows of a width that is no multiple of four are padded to whole words
            processor.Update(RawImage.CreateMono(T.Details(6, 4, bin: 1), T.Frame(6, 4, (x, y) => x < 3 ? 500 : 6000), BinningInfo.Standard));
            bytes = T.Bitmap(timing, filter, ImageType.Mono);
            Assert.Equal(54 + 4 * 20, bytes.Length);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 255, 255, 255, 255, 255, 255, 255, 255, 255, 0, 0 }, bytes.Skip(54 + 20).Take(20));
            processor.Shutdown(); filter.Shutdown(); mmf.Shutdown();
        }
    }

    public class StackingTests
    {
        [Fact]
        public void ShiftedStarFieldFramesAreAlignedAndCombined()
        {
            T.Dir();
            var timing = T.Timing();
            var stacker = new RawImageStacker(timing, new AutoSaverBase(), new IxsalinMemoryMappedFileFactory("Tests", false));
            stacker.ImageStacker.StackImage.Value = true;
            stacker.ImageStacker.PixelCombineType.Value = PixelCombineType.Average;
            int[][] shifts = { new[] { 0, 0 }, new[] { 3, -2 }, new[] { -4, 3 } };
            for (int i = 0; i < shifts.Length; i++)
            {
                stacker.Update(RawImage.CreateMono(T.Details(160, 120, bin: 1), T.StarField(160, 120, 1.5, shifts[i][0], shifts[i][1], i), BinningInfo.Standard));
                T.Until(timing, () => stacker.ImageStacker.Stats.NmrImages == i + 1);
            }

            // each star of the first frame stands at full height: the shifted frames were moved onto it
            var stacked = ((IMonoImage)stacker.StackedImage.Value).Pixels;
            Assert.All(T.Stars, s => Assert.InRange((int)stacked[(int)s[0], (int)s[1]], 9000, 11100));
            stacker.Shutdown();
        }

        [Fact]
        public void StackIsTheMeanOfItsFramesRestartsOnANewSizeAndRejectsWideStars()
        {
            T.Dir();
            var timing = T.Timing();
            var stacker = new RawImageStacker(timing, new AutoSaverBase(), new IxsalinMemoryMappedFileFactory("Tests", false));
            var s = stacker.ImageStacker;
            s.StackImage.Value = true;
            s.PixelCombineType.Value = PixelCombineType.Average;
            Action<int, int> add = (width, level) => stacker.Update(RawImage.CreateMono(T.Details(width, 120, bin: 1),
                T.StarField(width, 120, 1.5, 0, 0, level).Select(v => (ushort)(v + level)).ToArray(), BinningInfo.Standard));

            for (int i = 0; i < 4; i++)
            {
                add(160, 1000 * i);
                T.Until(timing, () => s.Stats.NmrImages == i + 1);
            }
            Assert.InRange(((IMonoImage)stacker.StackedImage.Value).Pixels[5, 5], 2490, 2510);

            add(150, 0);
            T.Until(timing, () => s.Stats.NmrImages == 1 && stacker.StackedImage.Value.Details.Width == 150);

            s.RejectFWHM.Value = true;
            s.FWHMRejectionLevel.Value.Value = 1.0;
            add(150, 1);
            T.Until(timing, () => s.Stats.NmrRejected == 1);
            Assert.Equal(1, s.Stats.NmrImages);

            // the rejected frame takes no share of the mean
            s.RejectFWHM.Value = false;
            add(150, 2000);
            T.Until(timing, () => s.Stats.NmrImages == 2);
            Assert.InRange(((IMonoImage)stacker.StackedImage.Value).Pixels[5, 5], 1990, 2010);
            stacker.Shutdown();
        }
    }

    public class SequenceTests
    {
        [Fact]
        public void ASequenceFileThatCannotBeReadIsSkippedAndLeftAsItWas()
        {
            var dir = T.Dir();
            Directory.CreateDirectory(Path.Combine(dir, "Sequences"));
            var id = Guid.NewGuid();
            var file = Path.Combine(dir, "Sequences", "S_" + id + ".xml");
            var text = "<Sequence><Info><ID>" + id + "</ID><Name>S</Name></Info></Sequence>";
            File.WriteAllText(file, text);

            var manager = new SequenceManager(dir);
            Assert.Equal(1, manager.Count);
            manager.Shutdown();
            Assert.Equal(text, File.ReadAllText(file));
        }
    }

    public class StarTests
    {
        [Fact]
        public void FwhmAndHfrOfASyntheticStarMatchTheWidthItWasDrawnWith()
        {
            T.Dir();
            const double sigma = 2.0;
            var image = new MonoImage(T.Details(64, 64, bin: 1), T.Frame(64, 64, (x, y) => 1000 + T.Gauss(x, y, 32.3, 31.6, sigma)));
            var fwhm = new FWHMCalculator().Calculate(image, new StarExtractorBasic().ExtractStars(image));
            var hfr = new HFRCalculator(new IxsalinMemoryMappedFileFactory("Tests", false)).CalculateForStarImage(image);

            Assert.InRange(fwhm, 2.3548 * sigma * 0.9, 2.3548 * sigma * 1.1);
            Assert.InRange(hfr, 1.2533 * sigma * 0.85, 1.2533 * sigma * 1.15);
        }
    }

    public class CameraTests
    {
        [Fact]
        public void CameraFromTheSdkTakesAnImageThroughCamera2()
        {
            var dir = T.Dir();
            var timing = T.Timing();
            var manager = new Camera2Manager(timing, Path.Combine(dir, "Cameras"), Ixsalin.Core.ArtemisDLL.Direct);
            T.Until(timing, () => manager.Count == 1 && manager[0].Status.Value == CameraStatus.Standby);
            var cam = manager[0];
            IRawImage image = null;
            cam.ImageGenerated.Updated += i => image = i;
            cam.ExposureTime.Value.Value = TimeSpan.FromSeconds(0.1);

            cam.StartStopImage.DoOn();
            T.Until(timing, () => image != null);

            Assert.Equal(new object[] { "Infinity", "1001", 1392, 1040, 2000 + (5 * 7 + 6 * 13) % 32 },
                new object[] { cam.Name.Value, cam.SerialNumber.Value, image.Details.Width, image.Details.Height, (int)image.Pixels[5, 6] });
            Assert.Equal(CameraStatus.Standby, cam.Status.Value);
            manager.Shutdown();
        }
    }

    public class SubframeTests
    {
        [Fact]
        public void FullFrameActionTellsTheSubframesListeners()
        {
            var subframe = new Subframe(100, 80);
            subframe.X.Value.Value = 10;
            int updates = 0;
            subframe.Updated += () => updates++;

            subframe.SetFullFrame.Perform();
            Assert.Equal(new[] { 0, 100, 1 }, new[] { subframe.X.Value.Value, subframe.Width.Value.Value, updates });
        }
    }

    public class AutoFocusTests
    {
        [Fact]
        public void AutoFocusFindsTheMinimumOfTheVCurve()
        {
            // star images whose width grows either side of focuser step 25300
            var dir = T.Dir();
            for (int step = 24000; step <= 26000; step += 100)
            {
                double sigma = Math.Sqrt(1.44 + Math.Pow((step - 25300) / 250.0, 2));
                new MonoImage(T.Details(64, 64, bin: 1), T.Frame(64, 64, (x, y) => 1000 + T.Gauss(x, y, 32, 32, sigma))).Save(Path.Combine(dir, "Stars", "Star " + step + ".fit"), ImageSaveType.FIT);
            }
            var timing = T.Timing();
            var focuser = new ASCOMFocuser(timing, dir);
            focuser.FocuserID.Value = "ASCOM.Simulator.Focuser";
            focuser.Connection.ConnectToggle.On.Perform();
            var cam = new FocusCameraMock(timing, focuser, Path.Combine(dir, "Stars"));
            cam.ExposureTime.Value.Value = TimeSpan.FromSeconds(0.01);
            var focus = new AutoFocuser(timing, dir, focuser, cam, new IxsalinMemoryMappedFileFactory("Tests", false));
            cam.ImageGenerated.Updated += raw => focus.SetLatestImage(new MonoImage(raw.Details, raw.Pixels));
            focus.AutoFocusType.Value = AutoFocusType.Auto;
            focus.Range.Value.Value = 2000;
            focus.NmrPosition.Value.Value = 10;
            cam.StartExposure();
            T.Until(timing, () => focus.AutoFocusStartStop.On.CanPerform.Value);

            focus.AutoFocusStartStop.DoOn();
            T.Until(timing, () => !focus.AutoFocusStartStop.IsOn.Value);

            Assert.Equal(10, focus.FocusVCurvePoints.Count);
            Assert.InRange(focus.VCurveResult.C, 25200, 25400);
            // the focuser stops at the fitted focus and is not sent back to where the run began
            T.Until(timing, () => !focuser.IsMoving.Value && focuser.Position.Value == Equation.ClosestInt(focus.VCurveResult.C));

            // a run that is cancelled goes back to where it began
            int begin = focuser.Position.Value;
            focus.AutoFocusStartStop.DoOn();
            T.Until(timing, () => focus.FocusVCurvePoints.Count == 2);
            focus.AutoFocusStartStop.DoOff();
            T.Until(timing, () => !focuser.IsMoving.Value && focuser.Position.Value == begin);
        }
    }

    static class T
    {
        public static double Gauss(double x, double y, double cx, double cy, double sigma)
        {
            return 10000 * Math.Exp(-(Math.Pow(x - cx, 2) + Math.Pow(y - cy, 2)) / (2 * sigma * sigma));
        }

        public static readonly double[][] Stars = { new[] { 30.0, 25 }, new[] { 120.0, 30 }, new[] { 75.0, 60 }, new[] { 40.0, 95 }, new[] { 130.0, 90 }, new[] { 95.0, 40 }, new[] { 55.0, 45 } };

        /// <summary>The star field (peak 10000 over a background of 1000 with a little noise), moved by dx, dy.</summary>
        public static ushort[] StarField(int w, int h, double sigma, double dx, double dy, int seed = 0)
        {
            var noise = new Random(seed);
            return Frame(w, h, (x, y) => 1000 + noise.Next(-20, 20) + Stars.Sum(s => Gauss(x, y, s[0] + dx, s[1] + dy, sigma)));
        }

        public static TimingHelper Timing()
        {
            return new TimingHelper(() => null);
        }

        public static void Until(TimingHelper timing, Func<bool> done, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                timing.Cycle();
                System.Threading.Thread.Sleep(5);
            }
        }

        public static byte[] Bitmap(TimingHelper timing, ImageFilter filter, ImageType type)
        {
            int n = 0;
            SimpleHandler fired = () => n++;
            filter.Bitmap.Updated += fired;
            Until(timing, () => n > 0 && filter.Bitmap.Value != null && filter.PreFilter.Value?.Type == type);
            filter.Bitmap.Updated -= fired;
            return filter.Bitmap.Value.GetBitmapAs<BitmapCreator>().Bytes;
        }

        public static string Dir()
        {
            var dir = ProgramRunner.TempDir();
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, dir);
            CrashReporter.Init(Path.Combine(dir, "Errors"));
            return dir;
        }

        public static ImageDetails Details(int w, int h, ushort? gain = null, double? ccdTemp = null, int bin = 2)
        {
            return new ImageDetails(0, 0, w, h, bin, bin, 3.0, 3.0, TimeSpan.FromSeconds(5), new DateTime(2024, 3, 4, 5, 6, 7, 890),
                0, 0, gain, 20, 3, -5.0, ccdTemp);
        }

        public static ushort[] Frame(int w, int h, Func<int, int, double> value)
        {
            var p = new ushort[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    p[y * w + x] = (ushort)Math.Round(value(x, y));
            return p;
        }
    }
}
