namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// Class ImageDetails
    /// </summary>
    public class ImageDetails : IImageDetails
    {
        public ImageDetails(IImageDetails details)
        {
            this.SetFrom(details);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageDetails"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="xBin">The x bin.</param>
        /// <param name="yBin">The y bin.</param>
        /// <param name="xPixelMicrons">The x pixel microns.</param>
        /// <param name="yPixelMicrons">The y pixel microns.</param>
        /// <param name="exposureTime">The exposure time.</param>
        /// <param name="dateObs">The date obs.</param>
        /// <param name="xBayerOffset">The x bayer offset.</param>
        /// <param name="yBayerOffset">The y bayer offset.</param>
        /// <param name="gain">The gain.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="setTemp">The set temp.</param>
        /// <param name="ccdTemp">The CCD temp.</param>
        public ImageDetails(int x, int y, int width, int height, int xBin, int yBin, double xPixelMicrons, double yPixelMicrons, TimeSpan exposureTime, DateTime dateObs, int xBayerOffset, int yBayerOffset, ushort? gain = null, ushort? offset = null, ushort? filter = null, double? setTemp = null, double? ccdTemp = null)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            this.XBin = xBin;
            this.YBin = yBin;
            this.XPixelMicrons = xPixelMicrons;
            this.YPixelMicrons = yPixelMicrons;
            this.ExposureTime = exposureTime;
            this.DateObs = dateObs;
            this.XBayerOffset = xBayerOffset;
            this.YBayerOffset = yBayerOffset;
            this.Gain = gain;
            this.Offset = offset;
            this.Filter = filter;
            this.SetTemp = setTemp;
            this.CCDTemp = ccdTemp;
        }

        /// <summary>
        /// Sets from.
        /// </summary>
        /// <param name="details">The details.</param>
        public void SetFrom(IImageDetails details)
        {
            PropertySetter.SetProperties(this, details);
        }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        public int Y { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the x bin.
        /// </summary>
        /// <value>The x bin.</value>
        public int XBin { get; set; }

        /// <summary>
        /// Gets or sets the y bin.
        /// </summary>
        /// <value>The y bin.</value>
        public int YBin { get; set; }

        /// <summary>
        /// Gets or sets the x pixel microns.
        /// </summary>
        /// <value>The x pixel microns.</value>
        public double XPixelMicrons { get; set; }

        /// <summary>
        /// Gets or sets the y pixel microns.
        /// </summary>
        /// <value>The y pixel microns.</value>
        public double YPixelMicrons { get; set; }

        /// <summary>
        /// Gets or sets the exposure time.
        /// </summary>
        /// <value>The exposure time.</value>
        public TimeSpan ExposureTime { get; set; }

        /// <summary>
        /// Gets or sets the date obs.
        /// </summary>
        /// <value>The date obs.</value>
        public DateTime DateObs { get; set; }

        /// <summary>
        /// Gets or sets the x bayer offset.
        /// </summary>
        /// <value>XBayerOffset</value>
        public int XBayerOffset { get; set; }

        /// <summary>
        /// Gets or sets the y bayer offset.
        /// </summary>
        /// <value>YBayerOffset</value>
        public int YBayerOffset { get; set; }

        /// <summary>
        /// Gets or sets the gain.
        /// </summary>
        /// <value>The gain.</value>
        public ushort? Gain { get; set; }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public ushort? Offset { get; set; }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public ushort? Filter { get; set; }

        /// <summary>Gets or sets the temperature the CCD is being set to.</summary>
        /// <value>The set temp.</value>
        public double? SetTemp { get; set; }

        /// <summary>
        /// Gets or sets the temperature the CCD is actually at.
        /// </summary>
        /// <value>The CCD temp.</value>
        public double? CCDTemp { get; set; }
    }
}
