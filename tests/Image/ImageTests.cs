using System;
using System.IO;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Image;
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
            image.Save(path, ImageSaveType.FIT);
            ushort[] raw = null;

            var read = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadImage(path, ref raw, -1);
            var d = read.Details;
            Assert.Equal(ImageType.Mono, read.Type);
            Assert.Equal(pixels, ((IMonoImage)read).Pixels.ClonePixels());
            Assert.Equal(new object[] { 40, 30, 2, 2, 5.0, 3.0, 7, (ushort?)7, (ushort?)20, (ushort?)3, -5.0, -10.5, details.DateObs },
                new object[] { d.Width, d.Height, d.XBin, d.YBin, d.ExposureTime.TotalSeconds, d.XPixelMicrons, (int)d.Gain, d.Gain, d.Offset, d.Filter, d.SetTemp, d.CCDTemp, d.DateObs });
        }
    }

    static class T
    {
        public static string Dir()
        {
            var dir = ProgramRunner.TempDir();
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, dir);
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
