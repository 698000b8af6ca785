namespace Ixsalin.Image {
    using Ixsalin.Core;

    /// <summary>
    /// Extender methods for IExposureParams2 Interface
    /// </summary>
    public static class IExposureParams2Extender {
        /// <summary>
        /// Sets the binning of the camera
        /// </summary>
        /// <param name="exposureParams">The exposure paramters to change</param>
        /// <param name="value">The value of the binning</param>
        public static void SetBinning(this IExposureParams2 exposureParams, int value) {
            exposureParams.XBin.Value.Value = value;
            exposureParams.YBin.Value.Value = value;
        }

        /// <summary>
        /// Sets the subframe
        /// </summary>
        /// <param name="exposureParams">The exposure parameters to set</param>
        /// <param name="x">The x origin of the subframe</param>
        /// <param name="y">The y origin of the subframe</param>
        /// <param name="width">The width of the subframe</param>
        /// <param name="height">The height of the subframe</param>
        public static void SetSubFrame(this IExposureParams2 exposureParams, int x, int y, int width, int height) {
            exposureParams.Subframe.Set(x, y, width, height);
        }
    }
}
