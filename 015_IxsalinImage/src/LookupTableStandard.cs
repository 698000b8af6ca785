namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// A 16 bit lookup table that stretches pixel values between the black and white levels of a pixel stretcher,
    /// along the power curve that takes the gray level to half way (as <see cref="PixelStretcherLookupTableGeneratorGrayLine"/>).
    /// </summary>
    public class LookupTableStandard : ILookupTable
    {
        private const int TableSize = UInt16.MaxValue + 1;

        private readonly ushort[] table;
        private bool isSet;
        private double black;
        private double gray;
        private double white;

        public LookupTableStandard()
        {
            this.table = new ushort[TableSize];
            this.isSet = false;
        }

        /// <summary>
        /// Sets the table from the levels of the stretcher.
        /// </summary>
        /// <param name="stretcher">The black, gray and white levels.</param>
        /// <param name="forceRegenerate">Regenerate the table even if the levels are the ones it was made with.</param>
        public void Set(IPixelStretcherInfo stretcher, bool forceRegenerate)
        {
            this.Generate(stretcher.Black, stretcher.Gray, stretcher.White, forceRegenerate);
        }

        /// <summary>
        /// Sets the table from the levels of the stretcher, after a colour balance: a pixel value v is stretched as if it were
        /// v / stretch - offset, that is the levels move to (level + offset) * stretch.
        /// </summary>
        /// <param name="stretcher">The black, gray and white levels.</param>
        /// <param name="offset">The offset added to the levels.</param>
        /// <param name="stretch">The factor the offset levels are multiplied by.</param>
        public void SetAll(IPixelStretcherInfo stretcher, int offset, double stretch)
        {
            if (double.IsNaN(stretch) || double.IsInfinity(stretch) || stretch <= 0)
            {
                stretch = 1d;
            }

            this.Generate(
                (stretcher.Black + offset) * stretch,
                (stretcher.Gray + offset) * stretch,
                (stretcher.White + offset) * stretch,
                false);
        }

        /// <summary>
        /// Looks up the pixels into the result pixels (of the same size; the result's stats are cleared).
        /// With a gap above one only every gap'th pixel of every gap'th row is used, and the result is (width / gap) x (height / gap).
        /// </summary>
        public unsafe void Apply(IPixelList pixels, IPixelList result, int gap = 1)
        {
            if (gap < 1)
            {
                gap = 1;
            }

            int width = pixels.Width;
            int height = pixels.Height;
            int outWidth = width / gap;
            int outHeight = height / gap;

            var editor = result as IPixelListEditor;
            if (editor != null && (result.Width != outWidth || result.Height != outHeight))
            {
                editor.SetPixels(outWidth, outHeight);
            }

            outWidth = Math.Min(outWidth, result.Width);
            outHeight = Math.Min(outHeight, result.Height);
            int resultWidth = result.Width;

            using (var source = pixels.CreatePixelPointer())
            using (var destination = result.CreatePixelPointer())
            {
                ushort* s = source.Pointer;
                ushort* d = destination.Pointer;

                fixed (ushort* t = this.table)
                {
                    if (gap == 1 && outWidth == width && resultWidth == width)
                    {
                        int n = outWidth * outHeight;
                        for (int i = 0; i < n; i++)
                        {
                            d[i] = t[s[i]];
                        }
                    }
                    else
                    {
                        for (int y = 0; y < outHeight; y++)
                        {
                            ushort* sRow = s + (y * gap * width);
                            ushort* dRow = d + (y * resultWidth);
                            for (int x = 0; x < outWidth; x++)
                            {
                                dRow[x] = t[sRow[x * gap]];
                            }
                        }
                    }
                }
            }

            if (editor != null)
            {
                editor.ClearStatsAndHistogram();
            }
        }

        /// <summary>
        /// Looks up the pixels into 8 bit values, one byte per pixel, rows of width / gap bytes.
        /// </summary>
        public void Apply(IPixelList pixels, IBytePointer result, int gap = 1)
        {
            this.Apply(pixels, result, gap, 1, 0);
        }

        /// <summary>
        /// Looks up the pixels into 8 bit values, written every bytesPerPixel bytes from byteOffset (e.g. one colour of a 24 bit BGR bitmap),
        /// rows of width / gap pixels. With a gap above one only every gap'th pixel of every gap'th row is used.
        /// </summary>
        public unsafe void Apply(IPixelList pixels, IBytePointer result, int gap, int bytesPerPixel, int byteOffset)
        {
            if (gap < 1)
            {
                gap = 1;
            }

            int width = pixels.Width;
            int height = pixels.Height;
            int outWidth = width / gap;
            int outHeight = height / gap;

            using (var source = pixels.CreatePixelPointer())
            {
                ushort* s = source.Pointer;
                byte* d = result.Pointer + byteOffset;

                fixed (ushort* t = this.table)
                {
                    for (int y = 0; y < outHeight; y++)
                    {
                        ushort* sRow = s + (y * gap * width);
                        byte* dRow = d + (y * outWidth * bytesPerPixel);
                        for (int x = 0; x < outWidth; x++)
                        {
                            dRow[x * bytesPerPixel] = (byte)(t[sRow[x * gap]] >> 8);
                        }
                    }
                }
            }
        }

        public UInt16[] Table
        {
            get { return this.table; }
        }

        private void Generate(double black, double gray, double white, bool forceRegenerate)
        {
            if (!forceRegenerate && this.isSet && black == this.black && gray == this.gray && white == this.white)
            {
                return;
            }

            this.black = black;
            this.gray = gray;
            this.white = white;
            this.isSet = true;

            double range = white - black;
            if (range <= 0)
            {
                // a step at the black level
                for (int i = 0; i < TableSize; i++)
                {
                    this.table[i] = i <= black ? (ushort)0 : UInt16.MaxValue;
                }
                return;
            }

            double normGray = Equation.Bound(gray - black, Math.Min(1d, 0.5 * range), Math.Max(range - 1d, 0.5 * range));
            double power = Equation.CalculatePowerValue(normGray, range);
            double scale = 1d / range;

            for (int i = 0; i < TableSize; i++)
            {
                if (i <= black)
                {
                    this.table[i] = 0;
                }
                else if (i >= white)
                {
                    this.table[i] = UInt16.MaxValue;
                }
                else
                {
                    this.table[i] = Equation.ClosestUShort(UInt16.MaxValue * Math.Pow((i - black) * scale, power));
                }
            }
        }
    }
}
