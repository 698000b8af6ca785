/*
 * Holds 16-bit pixels in a memory-mapped file created by the supplied factory, so every pixel read
 * goes through a pointer opened on that file. SetPixels resizes the file to two bytes per pixel
 * and drops the stats and histogram cached in the base class. CopyFrom resizes, copies the raw
 * pixels, then takes over the source's cached results. Shutdown shrinks the file to zero and
 * resets the dimensions. RawArray throws because no managed array holds the data.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class MemoryMappedPixelList : BasePixelList, IPixelListEditor, IShutdown
    {
        private int width;
        private int height;
        private int nPixel;
        private string file;
        private IIxsalinMemoryMappedFile memoryMappedFile;

        /// <summary>
        /// With zero dimensions the file stays at size zero until SetPixels is called.
        /// </summary>
        public MemoryMappedPixelList(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory, string file)
            :
            this(memoryMappedFileFactory, file, 0, 0)

        {
        }
        public MemoryMappedPixelList(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory, string file, int width, int height)
        {
            // Passes itself to the base, so stats and histogram read pixels through this object's
            // file pointer.
            this.Init(this);
            this.file = file;
            this.nPixel = 0;
            this.memoryMappedFile = memoryMappedFileFactory.Create(file);
            this.SetPixels(width, height);
        }

        public void Shutdown()
        {
            // After this, Width, Height, Count and NmrPixel all read 0.
            this.memoryMappedFile.SetSize(0);
            this.nPixel = 0;
            this.width = 0;
            this.height = 0;
        }

        public void SetPixels(int width, int height)
        {
            this.width = width;
            this.height = height;
            this.nPixel = width * height;
            // Two bytes per ushort pixel, so 640x480 needs 614400 bytes.
            this.memoryMappedFile.SetSize(2 * this.nPixel);
            this.ClearStats();
            this.ClearHistogram();
        }

        /// <summary>
        /// The clone is an in-memory PixelList, not a memory-mapped one.
        /// </summary>
        public IPixelList Clone()
        {
            var returnList = new PixelList(this.Width, this.Height);
            returnList.CopyFrom(this);
            return returnList;

        }
        public ushort[] ClonePixels()
        {
            using (var pointer = this.CreatePixelPointer())
            {
                return PixelListHelper.MakeCopy(pointer, this.nPixel);
            }
        }

        public void CopyFrom(IPixelList toCopy)
        {
            // Resizing must come before the pointers are opened, since it changes the file size.
            this.SetPixels(toCopy.Width, toCopy.Height);
            using (var thisPointer = this.CreatePixelPointer())
            {
                using (var fromPointer = toCopy.CreatePixelPointer())
                {
                    MemoryHelper.Copy(fromPointer, thisPointer, this.nPixel);
                }
            }
            // Reading toCopy.Stats and toCopy.Histogram runs the source's lazy initialisation.
            // Their cached values are then copied instead of being computed for this list.
            this.TryCopyStats(toCopy.Stats, this);
            this.TryCopyHistogram(toCopy.Histogram);
        }

        public IHistogram ReducedHistogram(double margin, bool ignoreZero = false)
        {
            return this.CreateHistogram(margin, ignoreZero);
        }
        /// <summary>
        /// A margin of 0 returns the full cached histogram. Otherwise the margin is a fraction of
        /// each dimension: 0.1 on 1000x800 gives margins of 100 and 80 pixels, and a new
        /// Core.Histogram is filled from the pixels selected with those margins. The work is timed
        /// under a performance section.
        /// </summary>
        private IHistogram CreateHistogram(double margin, bool ignoreZero = false)
        {
            return Ixsalin.Core.Performance.App.TimeFunction<IHistogram>(IxsalinImagePerformanceSections.MemoryMappedPixelsCreateReducedHistogram, () =>
            {
                if (margin == 0)
                {
                    return this.Histogram;
                }
                var widthMargin = Equation.ClosestInt(margin * this.width);
                var heightMargin = Equation.ClosestInt(margin * this.height);
                var histogram = new Ixsalin.Core.Histogram(16, -1);
                using (var pointer = this.CreatePixelPointer())
                {
                    histogram.AddSelectedData(pointer, this.width, this.height, widthMargin, heightMargin, ignoreZero);
                }
                return histogram;
            });
        }

        private unsafe ushort GetFirst()
        {
            using (var pointer = this.CreatePixelPointer())
            {
                return *pointer.Pointer;
            }
        }
        private unsafe ushort GetLast()
        {
            using (var pointer = this.CreatePixelPointer())
            {
                return pointer.Pointer[this.nPixel - 1];
            }
        }
        /// <summary>
        /// Each read opens and disposes a pointer on the file; x and y are not range-checked.
        /// </summary>
        private unsafe ushort Get(int x, int y)
        {
            using (var pointer = this.CreatePixelPointer())
            {
                return pointer.Pointer[y * this.width + x];
            }
        }

        public ushort this[int x, int y]
        {
            get
            {
                return this.Get(x, y);
            }
        }
        public ushort First
        {
            get
            {
                return this.GetFirst();
            }
        }
        public ushort Last
        {
            get
            {
                return this.GetLast();
            }
        }
        public int Count
        {
            get
            {
                return this.nPixel;
            }
        }
        public int Width
        {
            get
            {
                return this.width;
            }
        }
        public int Height
        {
            get
            {
                return this.height;
            }
        }
        public int NmrPixel
        {
            get
            {
                return this.nPixel;
            }
        }
        public ushort[] RawArray
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        public IBytePointer CreateBytesPointer()
        {
            return this.memoryMappedFile.CreateBytePointer();
        }
        public IUShortPointer CreatePixelPointer()
        {
            return this.memoryMappedFile.CreateUShortPointer();
        }
        public void ClearStatsAndHistogram()
        {
            this.ClearStats();
            this.ClearHistogram();
        }
    }
}
