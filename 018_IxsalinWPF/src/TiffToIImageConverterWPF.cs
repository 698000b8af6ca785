/*
 * The WPF reader behind TiffToIImageConverter: decodes the first frame of a TIFF file and copies its
 * pixels into a mono image as 16-bit grey or into a colour image as 16-bit red, green and blue
 * planes, the forms BitmapSaverWPF writes. Convert picks mono for a grey frame, colour otherwise.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    public class TiffToIImageConverterWPF : ITiffToIImageConverter
    {
        public IImage Convert(string file)
        {
            var frame = Decode(file);
            // Grey formats have a single channel mask.
            return frame.Format.Masks.Count == 1 ? (IImage)Mono(file, frame) : Colour(file, frame);
        }

        public MonoImage ConvertMono(string file)
        {
            return Mono(file, Decode(file));
        }

        public ColourImage ConvertColour(string file)
        {
            return Colour(file, Decode(file));
        }

        private static BitmapSource Decode(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                // OnLoad reads the pixels before the stream closes.
                return new TiffBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
            }
        }

        private static ushort[] Pixels(BitmapSource frame, PixelFormat format, int channels)
        {
            var pixels = new ushort[frame.PixelWidth * frame.PixelHeight * channels];
            new FormatConvertedBitmap(frame, format, null, 0).CopyPixels(pixels, frame.PixelWidth * channels * 2, 0);
            return pixels;
        }

        private static ImageDetails Details(string file, BitmapSource frame)
        {
            return new ImageDetails(0, 0, frame.PixelWidth, frame.PixelHeight, 1, 1, 1.0, 1.0, TimeSpan.Zero, File.GetLastWriteTime(file), 0, 0);
        }

        private static MonoImage Mono(string file, BitmapSource frame)
        {
            return new MonoImage(Details(file, frame), Pixels(frame, PixelFormats.Gray16, 1));
        }

        private static ColourImage Colour(string file, BitmapSource frame)
        {
            var rgb = Pixels(frame, PixelFormats.Rgb48, 3);
            var n = rgb.Length / 3;
            ushort[] red = new ushort[n], green = new ushort[n], blue = new ushort[n];
            for (var i = 0; i < n; i++)
            {
                red[i] = rgb[3 * i];
                green[i] = rgb[3 * i + 1];
                blue[i] = rgb[3 * i + 2];
            }
            int width = frame.PixelWidth, height = frame.PixelHeight;
            return new ColourImage(Details(file, frame), new PixelList(red, width, height), new PixelList(green, width, height), new PixelList(blue, width, height));
        }
    }
}
