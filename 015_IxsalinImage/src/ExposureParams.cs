namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// Contains function of exposure parameters
    /// </summary>
    public class ExposureParams: IExposureParams
    {
        private TimeSpan time;
        private int xBin, yBin;

        /// <summary>
        /// Initiates a new instance of the ExposureParams Clas
        /// </summary>
        public ExposureParams()
        {
            time = TimeSpan.FromSeconds(1);
            xBin = 1;
            yBin = 1;
        }

        /// <summary>
        /// Initiates a new instance of the exposure parms class
        /// </summary>
        /// <param name="exposureTime">The exposure time</param>
        /// <param name="binning">The binning to apply to the x and the y axis</param>
        public ExposureParams(TimeSpan exposureTime, int binning)
        {
            this.time = exposureTime;
            this.xBin = binning;
            this.yBin = binning;
        }

        /// <summary>
        /// Sets this instance from the specified values
        /// </summary>
        /// <param name="value">Value to set this instance from</param>
        public void SetFrom(IExposureParams value) {
            this.time = value.ExposureTime;
            this.xBin = value.XBin;
            this.yBin = value.YBin;
        }
        /// <summary>
        /// Sets the exposure time
        /// </summary>
        /// <param name="time">The TimeSpan to set</param>
        /// <param name="handler">The handler to call when the exposure time changes</param>
        /// <param name="sender">The sender of the event</param>
        /// <remarks>See IConnectableOptions.SetExposureTime</remarks>
        public bool SetExposureTime(TimeSpan time, EventHandler handler = null, object sender = null) {
            if (this.time == time) { return false; }
            this.time = time;
            Tools.FireHandler(handler, sender);
            return true;
        }
        /// <summary>
        /// Sets the bin for the x and y axis
        /// </summary>
        /// <param name="bin">The bin to set</param>
        public void SetBin(int bin) {
            xBin = bin;
            yBin = bin;
        }
        /// <summary>
        /// Sets the x-pixel binning
        /// </summary>
        /// <param name="xBin">The value to set the x-pixel binning as</param>
        /// <param name="handler">The handler to call when the value changes</param>
        /// <param name="sender">The sender of the event</param>
        public bool SetXBin(int xBin, EventHandler handler = null, object sender = null) {
            return Tools.UpdateStruct(ref this.xBin, xBin, handler, sender);
        }
        /// <summary>
        /// Sets the y-pixel binning
        /// </summary>
        /// <param name="yBin">The value to set the y-pixel binning as</param>
        /// <param name="handler">The handler to call when the value is set</param>
        /// <param name="sender">The sender of the event</param>
        public bool SetYBin(int yBin, EventHandler handler = null, object sender = null) {
            return Tools.UpdateStruct(ref this.yBin, yBin, handler, sender);
        }

        /// <summary>
        /// Gets the exposure time
        /// </summary>
        public System.TimeSpan ExposureTime {
            get { return time; }
        }
        /// <summary>
        /// Gets the value for the binning on the x pixels
        /// </summary>
        public int XBin{
            get{return xBin;}
        }
        /// <summary>
        /// Gets the value for the binning to be applied to the y pixels
        /// </summary>
        public int YBin 
        {
            get{return yBin;}
        }
    }
}
