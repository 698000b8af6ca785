using System;
using System.Linq;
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
