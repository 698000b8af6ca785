/*
 * Presents a read-only histogram that forwards each property to an optional source. When no source
 * is set it falls back to neutral values: a bin size of 1, a shared empty bin array, and zero for
 * the first and last non-zero positions. Each property checks the source for null on its own, so
 * reading with no source returns these fallbacks instead of throwing.
 */
using System;

namespace App.Imaging
{
    // See inherited interface documentation.
    public class HistogramView : IFrameInfo
    {
        /// <summary>
        /// Creates a <see cref="HistogramView"/>.
        /// </summary>
        public HistogramView()
        {}
        /// <summary>
        /// This zero-length array is shared by all instances and returned as Bins when there is no
        /// source, so those calls return the same array without allocating.
        /// </summary>
        private static int[] emptyBins = new int[0];

        // See inherited interface documentation.
        public event EventHandler SourceChanged;
        // See inherited interface documentation.
        public bool HasSource
        {
            get
            {
                // HasSource needs both a source and its IsLight flag. A non-null source with
                // IsLight false reports false here, even though the other properties still forward
                // to that source.
                return this.source != null && this.source.IsLight;
            }
        }
        // See inherited interface documentation.
        public int BinSizeValue
        {
            get
            {
                if (this.source != null)
                {
                    return this.source.Index;
                }

                return 1;
            }
        }
        // See inherited interface documentation.
        public int[] Bins
        {
            get
            {
                if (this.source != null)
                {
                    return this.source.Axes;
                }

                return emptyBins;
            }
        }
        // See inherited interface documentation.
        public int FirstNonZero
        {
            get
            {
                if (this.source != null)
                {
                    return this.source.Width;
                }

                return 0;
            }
        }
        // See inherited interface documentation.
        public int LastNonZero
        {
            get
            {
                if (this.source != null)
                {
                    return this.source.Height;
                }

                return 0;
            }
        }

        #region Private fields

        private IFrameInfo source;

        #endregion
    }
}
