using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HotPixelRemoverColourPreDebayer2Empty : IHotPixelRemoverColourPreDebayer2
    {
        #region IHotPixelRemoverColourPreDebayer2 Members

        public void RemoveHotPixels(IUShortPointer pixels, int width, int height)
        { 
        }
        #endregion
    }

    public partial class HotPixelRemoverColourPreDebayer2Standard : IHotPixelRemoverColourPreDebayer2
    {
        #region "Structures"

        private struct HotPixel
        {
            #region "Constructors"

            public HotPixel(int index, float neighbourAverage)
                : this()
            {
                Index = index;
                NeighbourAverage = neighbourAverage;
            }
            #endregion


            #region "Properties"

            public int Index { get; private set; }

            public float NeighbourAverage { get; private set; }
            #endregion
        }

        private struct HotNeighbour
        {
            #region "Constructors"

            public HotNeighbour(int index, float sd)
                : this()
            { 
                Index = index;
                SD = sd;
            }
            #endregion


            #region "Properties"

            public int Index { get; private set; }

            public float SD { get; private set; }
            #endregion
        }
        #endregion


        #region "Fields"

        private double nmrSD;

        private int width;
        private int height;
        private float[] sdPixels;

        private IArray<int>[,] offsetArray;

        private SimpleArray<HotPixel> hotPixels;
        private SimpleArray<HotNeighbour> hotNeighbours;

        private DebayerStats debayerStats;
        #endregion


        #region "Constructors"

        public HotPixelRemoverColourPreDebayer2Standard()
        {
            nmrSD = 1.1;
            width = 0;
            height = 0;
            hotPixels = new SimpleArray<HotPixel>();
            hotNeighbours = new SimpleArray<HotNeighbour>();
            offsetArray = new IArray<int>[3, 3];

            debayerStats = new DebayerStats();
        }
        #endregion

        #region "Methods"

        private void Init(int width, int height)
        {
            InitOffsetArray(width);

            this.width = width;
            this.height = height;

            int size = width * height;
            if (sdPixels == null)
            {
                sdPixels = new Single[size];
            }
            else
            {
                if (sdPixels.Length != size)
                {
                    sdPixels = new Single[size];
                }
            }
        }

        private void InitOffsetArray(int width)
        {
            if (this.width == width)
            {
                return;
            }
            this.width = width;

            // 0, 0
            SimpleArray<int> cornerTopLeft = new SimpleArray<int>();
            cornerTopLeft.Add(+1);
            cornerTopLeft.Add(+width);
            cornerTopLeft.Add(+width + 1);
            offsetArray[0, 0] = cornerTopLeft;

            SimpleArray<int> offsetsTop = new SimpleArray<int>();
            offsetsTop.Add(-1);
            offsetsTop.Add(+1);
            offsetsTop.Add(width - 1);
            offsetsTop.Add(width);
            offsetsTop.Add(width + 1);
            offsetArray[1, 0] = offsetsTop;

            SimpleArray<int> cornerTopRight = new SimpleArray<int>();
            cornerTopRight.Add(-1);
            cornerTopRight.Add(width - 1);
            cornerTopRight.Add(width);
            offsetArray[2, 0] = cornerTopRight;

            SimpleArray<int> offsetsLeft = new SimpleArray<int>();
            offsetsLeft.Add(-width);
            offsetsLeft.Add(-width + 1);
            offsetsLeft.Add(+1);
            offsetsLeft.Add(width);
            offsetsLeft.Add(width + 1);
            offsetArray[0, 1] = offsetsLeft;

            SimpleArray<int> offsetsMiddle = new SimpleArray<int>();
            offsetsMiddle.Add(-width - 1);
            offsetsMiddle.Add(-width);
            offsetsMiddle.Add(-width + 1);
            offsetsMiddle.Add(-1);
            offsetsMiddle.Add(+1);
            offsetsMiddle.Add(width - 1);
            offsetsMiddle.Add(width);
            offsetsMiddle.Add(width + 1);
            offsetArray[1, 1] = offsetsMiddle;

            SimpleArray<int> offsetsRight = new SimpleArray<int>();
            offsetsRight.Add(-width - 1);
            offsetsRight.Add(-width);
            offsetsRight.Add(-1);
            offsetsRight.Add(width - 1);
            offsetsRight.Add(width);
            offsetArray[2, 1] = offsetsRight;

            SimpleArray<int> cornerBottomLeft = new SimpleArray<int>();
            cornerBottomLeft.Add(-width);
            cornerBottomLeft.Add(-width + 1);
            cornerBottomLeft.Add(+1);
            offsetArray[0, 2] = cornerBottomLeft;

            SimpleArray<int> offsetsBottom = new SimpleArray<int>();
            offsetsBottom.Add(-width - 1);
            offsetsBottom.Add(-width);
            offsetsBottom.Add(-width + 1);
            offsetsBottom.Add(-1);
            offsetsBottom.Add(+1);
            offsetArray[1, 2] = offsetsBottom;

            SimpleArray<int> cornerBottomRight = new SimpleArray<int>();
            cornerBottomRight.Add(-width - 1);
            cornerBottomRight.Add(-width);
            cornerBottomRight.Add(-1);
            offsetArray[2, 2] = cornerBottomRight;
        }


        private void CheckIfHotPixel(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            if (sdPixels[iPixel] < nmrSD)
            {
                return;
            }
            IStats nh = FindHotNeighbours(iPixel, sd, offsets);
            if (hotNeighbours.Count == 0)
            {
                if (sd < nh.Mean + nmrSD * nh.SD)
                { // not hot out of surrounding, therefore a bright star??
                    return;
                }
                hotPixels.Add(new HotPixel(iPixel, (float)nh.Mean), true);
                return;
            }
            if (hotNeighbours.Count == 1)
            {
                // Either 
                // a) a star/planet, or 
                // b) a bright hot pixel with a single neighbour that exceeds the NMR SD threshold.
                // Check nh(s)
                FindHotNeighboursOfNeighbour(hotNeighbours[0]);
                if (hotNeighbours.Count <= 1)
                {
                    // definite hot pixel
                    hotPixels.Add(new HotPixel(iPixel, (float)nh.Mean), true);
                    return;
                }

                // More hotpixels appeared in check:
                // * 'possible' cluster, probably star or planet
            }
            else if (hotNeighbours.Count == 2)
            {
                HotNeighbour nh1 = hotNeighbours[0];
                HotNeighbour nh2 = hotNeighbours[1];
                FindHotNeighboursOfNeighbour(nh1);
                if (hotNeighbours.Count <= 2)
                {
                    // maybe hot pixel
                    FindHotNeighboursOfNeighbour(nh2);
                    if (hotNeighbours.Count <= 2)
                    {
                        // definite hot pixel
                        hotPixels.Add(new HotPixel(iPixel, (float)nh.Mean), true);
                        return;
                    }
                }
            }
        }

        private IStats FindHotNeighbours(int iPixel, float sd, IArray<int> offsets)
        {
            hotNeighbours.Clear();
            float hnSD = 0.3f * sd;
            Stats nhStats = new Stats();
            foreach (int offset in offsets)
            {
                int iHn = iPixel + offset;
                float hn_sd = sdPixels[iHn];
                if (hn_sd > hnSD)
                {
                    hotNeighbours.Add(new HotNeighbour(iHn, hn_sd), true);
                }
                else
                {
                    nhStats.AddData(hn_sd);
                }
            }
            return nhStats;
        }

        private void FindHotNeighboursOfNeighbour(HotNeighbour hn)
        {
            int iHn = hn.Index;
            int x = iHn % width;
            int y = iHn / width;
            if (x >= width - 1)
            {
                x = 2;
            }
            else if (x != 0)
            {
                x = 1;
            }
            if (y >= height - 1)
            {
                y = 2;
            }
            else if (y != 0)
            {
                y = 1;
            }
            IArray<int> offsets = offsetArray[x, y];
            FindHotNeighbours(iHn, hn.SD, offsets);
        }

        private double AverageSDOfNeighbours(int x, int y, IArray<int> offsets)
        {
            int index = y * width + x;
            double count = 0;
            double sum = 0;
            foreach (int offset in offsets)
            {
                int iHn = index + offset;
                if (sdPixels[iHn] <= nmrSD)
                {
                    count++;
                    sum += sdPixels[iHn];
                }
            }
            if (count == 0)
            {
                return 0;
            }
            return sum / count;
        }
        unsafe private bool CheckSuperHotPixel(UInt16* monoPixels, int x, int y, int iPixel, IArray<int> offsets)
        {
            foreach (int offset in offsets)
            {
                if (monoPixels[iPixel + offset] > 20000)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
