/*
 * Serialises 16-bit pixels into a byte array, two bytes per pixel with the low byte first,
 * splitting the work into chunks run by an ICalculationProcessor. Perform takes either a ushort
 * array or an IUShortPointer. It builds one chunk for buffers under 1000 pixels and nCalc chunks
 * otherwise, each chunk writing its own byte range of the shared result. The whole conversion is
 * timed under the ConvertTo8Bit section, and the output buffer comes from an optional
 * IResultArrayManager or is newly allocated.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class PixelToByteConverter : IPixelToByteConverter
    {
        #region Private Class

        /// <summary>
        /// Truncates each double to ushort, then writes it as two bytes in the same order as
        /// CalcInfo16.
        /// </summary>
        private class CalcInfo : ICalculation
        {
            private int start;
            private int end;
            private double[] pixels;
            private byte[] result;

            public CalcInfo(double[] pixels, int start, int end, byte[] result)
            {
                this.pixels = pixels;
                this.start = start;
                this.end = end;
                this.result = result;
            }

            public void Calculate()
            {
                // Starting at byte index 2*start lines each chunk up with its own pixels, so
                // chunks never overlap. A pixel 0x1234 becomes byte 0x34 followed by byte 0x12.
                int i = 2 * this.start;
                for (int k = this.start; k < this.end; k++)
                {
                    ushort current = (ushort)this.pixels[k];
                    this.result[i] = (byte)(current & 255);
                    this.result[i + 1] = (byte)(current >> 8 & 255);
                    i += 2;
                }
            }
        }

        private class CalcInfo16 : ICalculation
        {
            private int start;
            private int end;
            private ushort[] pixels;
            private byte[] result;

            public CalcInfo16(ushort[] pixels, int start, int end, byte[] result)
            {
                this.pixels = pixels;
                this.start = start;
                this.end = end;
                this.result = result;
            }

            public void Calculate()
            {
                int i = 2 * this.start;
                for (int k = this.start; k < this.end; k++)
                {
                    ushort current = this.pixels[k];
                    this.result[i] = (byte)(current & 255);
                    this.result[i + 1] = (byte)(current >> 8 & 255);
                    i += 2;
                }
            }
        }

        /// <summary>
        /// Reads the pixels through a raw pointer instead of a managed array.
        /// </summary>
        private class CalcInfo16Pointer : ICalculation
        {
            private int start;
            private int end;
            private IUShortPointer pointer;
            private byte[] result;

            public CalcInfo16Pointer(IUShortPointer pointer, int start, int end, byte[] result)
            {
                this.pointer = pointer;
                this.start = start;
                this.end = end;
                this.result = result;
            }

            public unsafe void Calculate()
            {
                int i = 2 * this.start;
                // The pointer is fetched when the chunk runs, so the memory behind it must stay
                // valid while the chunks run.
                ushort* pixels = pointer.Pointer;
                for (int k = this.start; k < this.end; k++)
                {
                    ushort current = pixels[k];
                    this.result[i] = (byte)(current & 255);
                    this.result[i + 1] = (byte)(current >> 8 & 255);
                    i += 2;
                }
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Reused between calls and cleared at the start of each Perform.
        /// </summary>
        private SimpleArray<ICalculation> calcList;

        private ICalculationProcessor processor;

        /// <summary>
        /// The number of chunks for buffers of 1000 pixels or more. It must be positive there, or
        /// the division in Perform throws.
        /// </summary>
        private int nCalc;

        #endregion

        public PixelToByteConverter(ICalculationProcessor processor, int nCalc)
        {
            this.processor = processor;
            this.nCalc = nCalc;

            this.calcList = new SimpleArray<ICalculation>();
        }

        public byte[] Perform(ushort[] pixels, int length, IResultArrayManager<byte> arrayManager = null)
        {
            Performance.App.Start(IxsalinImagePerformanceSections.ConvertTo8Bit);

            this.calcList.Clear();
            byte[] result = this.GetBytes(length, arrayManager);
            int nPixels = length;

            // Buffers under 1000 pixels are converted as a single chunk.
            if (nPixels < 1000)
            {
                this.calcList.Add(new CalcInfo16(pixels, 0, nPixels, result));
            }
            else
            {
                // For example, 10000 pixels with nCalc 4 give 2501 per chunk: [0,2501),
                // [2501,5002), [5002,7503), then [7503,10000) after clamping. The +1 makes the
                // chunks reach the end. Chunks whose start lies past the end are clamped and do no
                // work.
                int pixelsPerCalc = 1 + nPixels / this.nCalc;
                for (int i = 0; i < nCalc; i++)
                {
                    int start = i * pixelsPerCalc;
                    int end = (i + 1) * pixelsPerCalc;
                    if (end >= nPixels)
                    {
                        end = nPixels;
                    }
                    this.calcList.Add(new CalcInfo16(pixels, start, end, result));
                }
            }
            this.processor.Process(this.calcList);

            Performance.App.Stop(IxsalinImagePerformanceSections.ConvertTo8Bit);

            return result;
        }

        public byte[] Perform(IUShortPointer pointer, int length, IResultArrayManager<byte> arrayManager = null)
        {
            Performance.App.Start(IxsalinImagePerformanceSections.ConvertTo8Bit);

            this.calcList.Clear();
            byte[] result = this.GetBytes(length, arrayManager);
            int nPixels = length;

            if (nPixels < 1000)
            {
                this.calcList.Add(new CalcInfo16Pointer(pointer, 0, nPixels, result));
            }
            else
            {
                int pixelsPerCalc = 1 + nPixels / this.nCalc;
                for (int i = 0; i < nCalc; i++)
                {
                    int start = i * pixelsPerCalc;
                    int end = (i + 1) * pixelsPerCalc;
                    if (end >= nPixels)
                    {
                        end = nPixels;
                    }
                    this.calcList.Add(new CalcInfo16Pointer(pointer, start, end, result));
                }
            }
            this.processor.Process(this.calcList);

            Performance.App.Stop(IxsalinImagePerformanceSections.ConvertTo8Bit);

            return result;
        }

        /// <summary>
        /// Allocates two bytes per pixel. With a manager, the array to write is taken and Switch
        /// makes it the manager's current one. For ResultArrayManager, the next call then gets the
        /// other buffer.
        /// </summary>
        private byte[] GetBytes(int nPixel, IResultArrayManager<byte> arrayManager)
        {
            if (arrayManager != null)
            {
                byte[] bytes = arrayManager.GetEditArray(2 * nPixel);
                arrayManager.Switch();
                return bytes;
            }
            return new byte[2 * nPixel];
        }
    }
}
