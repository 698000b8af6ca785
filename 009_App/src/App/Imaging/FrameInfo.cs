using System;

namespace App.Imaging
{
    // See inherited interface documentation.
    public partial class FrameInfo : ICameraFrame
    {
        /// <summary>
        /// Creates a <see cref="FrameInfo"/>.
        /// </summary>
        /// <remarks>
        /// Parameters are simply passed to the object's fields.
        /// </remarks>
        public FrameInfo(int x, int y, int width, int height, int xBin, int yBin, double xPixelMicrons, double yPixelMicrons, TimeSpan exposureTime)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            this.BinX = xBin;
            this.BinY = yBin;
            this.XPixelMicrons = xPixelMicrons;
            this.YPixelMicrons = yPixelMicrons;
            this.ExposureTime = exposureTime;
        }
        /// <summary>
        /// Creates a copy of <paramref name="image"/>.
        /// </summary>
        /// <param name="image"></param>
        public FrameInfo(ICameraFrame image)
        {
            Populate(image);
        }
        // See inherited interface documentation.
        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }
        // See inherited interface documentation.
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }
        // See inherited interface documentation.
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }
        // See inherited interface documentation.
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }
        // See inherited interface documentation.
        public int BinX
        {
            get
            {
                return binX;
            }
            set
            {
                binX = value;
            }
        }
        // See inherited interface documentation.
        public int BinY
        {
            get
            {
                return binY;
            }
            set
            {
                binY = value;
            }
        }
        // See inherited interface documentation.
        public double XPixelMicrons
        {
            get
            {
                return xPixelMicrons;
            }
            set
            {
                xPixelMicrons = value;
            }
        }
        // See inherited interface documentation.
        public double YPixelMicrons
        {
            get
            {
                return yPixelMicrons;
            }
            set
            {
                yPixelMicrons = value;
            }
        }
        // See inherited interface documentation.
        public TimeSpan ExposureTime
        {
            get
            {
                return exposureTime;
            }
            set
            {
                exposureTime = value;
            }
        }

        #region Private fields

        private int x, y, width, height, binX, binY;
        private double xPixelMicrons, yPixelMicrons;
        private TimeSpan exposureTime;

        #endregion
    }
}
