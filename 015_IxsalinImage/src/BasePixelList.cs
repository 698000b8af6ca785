/*
 * Builds and caches statistics and a histogram over the pixel list handed to Init, and writes
 * those pixels into a memory-mapped file. Subclasses pass themselves to Init. They call ClearStats
 * and ClearHistogram whenever pixel data or size changes, and the Stats and Histogram getters then
 * rebuild on demand. The histogram is built from the stats object, so InitHistogram runs InitStats
 * first. TryCopyStats and TryCopyHistogram let a copy take over another list's cached results
 * instead of computing them again.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class BasePixelList
    {
        /// <summary>
        /// Source for stats and for SetBytes; while it is null, InitStats leaves stats null and no
        /// histogram is built.
        /// </summary>
        private IPixelList pixels;
        private PixelStats stats;
        private PixelHistogram histogram;

        protected BasePixelList()
        {
        }
        protected void Init(IPixelList pixels)
        {
            this.pixels = pixels;
        }

        /// <summary>
        /// Reuses an existing stats object through Set, which clears it in place.
        /// PixelStats.IsEmpty stays true until its count has been computed, so until a statistic is
        /// read, each Stats access resets the object through Set.
        /// </summary>
        private void InitStats()
        {
            if (this.stats != null && !this.stats.IsEmpty)
            {
                return;
            }
            if (this.pixels != null)
            {
                if (this.stats == null)
                {
                    this.stats = new PixelStats(this.pixels);
                }
                else
                {
                    this.stats.Set(this.pixels);
                }
            }
        }
        private void InitHistogram()
        {
            if (this.histogram != null && !this.histogram.IsEmpty)
            {
                return;
            }
            // The histogram reads PixelValues from the stats, so the stats must exist first; with
            // no pixels the histogram stays null.
            this.InitStats();
            if (this.stats != null)
            {
                if (this.histogram == null)
                {
                    this.histogram = new PixelHistogram(this.stats);
                }
                else
                {
                    this.histogram.Calculate();
                }
            }
        }

        protected void ClearStats()
        {
            if (this.stats != null)
            {
                this.stats.Clear();
            }
        }
        protected void ClearHistogram()
        {
            if (this.histogram != null)
            {
                this.histogram.Clear();
            }
        }

        /// <summary>
        /// Only a concrete PixelStats can be copied. Any other IStats implementation leaves the
        /// local stats cleared, so they are recomputed from the new pixels on next access.
        /// </summary>
        protected void TryCopyStats(IStats toCopy, IPixelList pixels)
        {
            if (toCopy is PixelStats)
            {
                var cToCopy = ((PixelStats)toCopy);
                if (this.stats == null)
                {
                    this.stats = new PixelStats(cToCopy, pixels);
                }
                else
                {
                    this.stats.CopyFrom(cToCopy, pixels);
                }
            }
            else
            {
                if (this.stats != null)
                {
                    this.stats.Clear();
                }
            }
        }
        /// <summary>
        /// The histogram is copied together with the source's own PixelStats reference, not the
        /// stats held by this list.
        /// </summary>
        protected void TryCopyHistogram(IHistogram toCopy)
        {
            if (toCopy is PixelHistogram)
            {
                var cToCopy = ((PixelHistogram)toCopy);
                if (this.histogram == null)
                {
                    this.histogram = new PixelHistogram(cToCopy, cToCopy.PixelStats);
                }
                else
                {
                    this.histogram.CopyFrom(cToCopy, cToCopy.PixelStats);
                }
            }
            else
            {
                if (this.histogram != null)
                {
                    this.histogram.Clear();
                }
            }
        }

        /// <summary>
        /// The file is sized in bytes first: one byte per pixel in 8-bit mode, two otherwise. In
        /// 8-bit mode each byte is the high byte of the 16-bit value, so 0x1234 becomes 0x12 and
        /// the low byte is dropped. In 16-bit mode the ushort values are copied unchanged.
        /// </summary>
        public unsafe void SetBytes(IIxsalinMemoryMappedFile file, bool is8Bit)
        {
            int nmrPixel = this.pixels.NmrPixel;
            int nmrFilePixels = is8Bit ? nmrPixel : 2 * nmrPixel;
            file.SetSize(nmrFilePixels);
            if (is8Bit)
            {
                using (var toSetPointer = this.pixels.CreatePixelPointer())
                {
                    using (var filePointer = file.CreateBytePointer())
                    {
                        var newPixels = toSetPointer.Pointer;
                        var newBytes = filePointer.Pointer;
                        for (int i = 0; i < nmrPixel; i++)
                        {
                            newBytes[i] = (byte)(newPixels[i] >> 8);
                        }
                    }
                }
            }
            else
            {
                using (var toSetPointer = this.pixels.CreatePixelPointer())
                {
                    using (var filePointer = file.CreateUShortPointer())
                    {
                        MemoryHelper.Copy(toSetPointer, filePointer, nmrPixel);
                    }
                }
            }
        }

        /// <summary>
        /// Accessing this may build or reset the stats object; see InitStats.
        /// </summary>
        public IStats Stats
        {
            get
            {
                this.InitStats();
                return this.stats;
            }
        }
        public IHistogram Histogram
        {
            get
            {
                this.InitHistogram();
                return this.histogram;
            }
        }
    }
}
