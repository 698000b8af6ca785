namespace Ixsalin.Image {
    /// <summary>
    /// A class responsible for the distribution of the EEPDevice(s) used throughout the app
    /// </summary>
    public static class EEPDevices {
        private static IEEPDevice empty = new EEPDeviceEmpty();

        /// <summary>
        /// Gets an empty interface for the EEPDevice that takes no action
        /// </summary>
        public static IEEPDevice Empty { get { return empty; } }
    }
}
