/*
 * Stores pixels in a managed ushort array in row-major order and gets the stats and histogram
 * caching from BasePixelList. SetPixels keeps the current array when it is already large enough
 * and allocates only when it must grow, so the array can be longer than NmrPixel. Count, First,
 * Last, cloning and copying all go by NmrPixel rather than by array length. RawArray and pointers
 * over the array give direct access, and ToBytes converts pixels through a shared pixel function.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PixelList : BasePixelList, IPixelListEditor
    {
        private int width;
        private int height;
        private int nPixel;
        private ushort[] pixels;

        /// <summary>
        /// The given array is stored directly, not copied, and its length is not checked against
        /// width * height.
        /// </summary>
        public PixelList(ushort[] pixels, int width, int height)
        {
            this.Init(this);
            this.width = width;
            this.height = height;
            this.nPixel = width * height;
            this.pixels = pixels;
        }
        public PixelList(int width, int height)
        {
            this.Init(this);
            this.SetPixels(width, height);
        }
        public PixelList()
            :
            this(0, 0)
        {
        }

        public void SetPixels(int width, int height)
        {
            this.width = width;
            this.height = height;
            this.nPixel = width * height;
            // Shrinking keeps the larger array: resizing 100x100 to 10x10 reuses the 10000-element
            // array for 100 pixels. Existing contents are not zeroed; only a fresh allocation
            // starts at zero.
            bool needsNewArray = false;
            if (this.pixels == null)
            {
                needsNewArray = true;
            }
            else if (this.pixels.Length < this.nPixel)
            {
                needsNewArray = true;
            }
            if (needsNewArray)
            {
                this.pixels = new ushort[this.nPixel];
            }
            // The dimensions may have changed, so the cached results are dropped.
            this.ClearStats();
            this.ClearHistogram();
        }

        public void ClearStatsAndHistogram()
        {
            this.ClearStats();
            this.ClearHistogram();
        }

        public IPixelList Clone()
        {
            var returnList = new PixelList(this.Width, this.Height);
            returnList.CopyFrom(this);
            return returnList;
        }
        /// <summary>
        /// Copies only the first NmrPixel values, not any spare tail of the array.
        /// </summary>
        public ushort[] ClonePixels()
        {
            return PixelListHelper.MakeCopy(this.pixels, this.nPixel);
        }

        public void CopyFrom(IPixelList toCopy)
        {
            // SetPixels first makes sure the array holds at least the source's pixel count before
            // the raw copy.
            this.SetPixels(toCopy.Width, toCopy.Height);
            using (var thisPointer = this.CreatePixelPointer())
            {
                using (var fromPointer = toCopy.CreatePixelPointer())
                {
                    MemoryHelper.Copy(fromPointer, thisPointer, this.nPixel);
                }
            }
            this.TryCopyStats(toCopy.Stats, this);
            this.TryCopyHistogram(toCopy.Histogram);
        }

        public byte[] ToBytes(IResultArrayManager<byte> arrayManager = null)
        {
            using (var pointer = this.CreatePixelPointer())
            {
                return PixelFunctions.App.PixelToByte.Perform(pointer, this.nPixel, arrayManager);
            }
        }

        public IHistogram ReducedHistogram(double margin, bool ignoreZero = false)
        {
            return this.CreateHistogram(margin, ignoreZero);
        }
        /// <summary>
        /// Uses the same margin rule as the memory-mapped list, but without performance timing and
        /// through a pointer over the array.
        /// </summary>
        private IHistogram CreateHistogram(double margin, bool ignoreZero = false)
        {
            if (margin == 0)
            {
                return this.Histogram;
            }
            var widthMargin = Equation.ClosestInt(margin * this.width);
            var heightMargin = Equation.ClosestInt(margin * this.height);
            var histogram = new Ixsalin.Core.Histogram(16, -1);
            using (var pointer = PixelListHelper.GetUShortPointer(this.pixels))
                histogram.AddSelectedData(pointer, this.width, this.height, widthMargin, heightMargin, ignoreZero);
            return histogram;
        }

        /// <summary>
        /// Indexes the array directly, so positions between NmrPixel and the array length stay
        /// readable after a shrink.
        /// </summary>
        public ushort this[int index]
        {
            get
            {
                return this.pixels[index];
            }
        }
        public ushort this[int x, int y]
        {
            get
            {
                int index = y * this.width + x;
                return this.pixels[index];
            }
        }
        public ushort First
        {
            get
            {
                return this.pixels[0];
            }
        }
        public ushort Last
        {
            get
            {
                // Uses Count, not the array length, so it still finds the last pixel when the
                // array is oversized.
                return this.pixels[this.Count - 1];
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
        /// <summary>
        /// This array can be longer than NmrPixel after SetPixels has shrunk the list.
        /// </summary>
        public ushort[] RawArray
        {
            get
            {
                return this.pixels;
            }
        }

        public IBytePointer CreateBytesPointer()
        {
            return new SafeBytePointer(this.pixels, 0);
        }
        public IUShortPointer CreatePixelPointer()
        {
            return new SafeUShortPointer(this.pixels, 0);
        }
    }
}
