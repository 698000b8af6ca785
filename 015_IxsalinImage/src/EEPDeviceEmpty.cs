namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Dummy EEP Device
    /// </summary>
    public class EEPDeviceEmpty : IEEPDevice
    {
        private static IEEPDevice empty = new EEPDeviceEmpty();

        /// <summary>
        /// Gets the empty eep device interface
        /// </summary>
        public static IEEPDevice Empty { get { return empty; } }

        #region IEEPDevice

        /// <summary>
        /// Writes to the EEPROM. Always returns the error that the camera is not connected
        /// </summary>
        /// <param name="address">The address to write the EEPROM to</param>
        /// <param name="data">Th data to write</param>
        /// <returns>Returns NotConnected</returns>
        public ArtemisError WriteToEEPROM(int address, IArray<byte> data) {
            return ArtemisError.NotConnected;
        }

        /// <summary>
        /// Reads the data from the EEPROM
        /// </summary>
        /// <param name="address"></param>
        /// <param name="length"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data) {
            data = null;
            return ArtemisError.NotConnected;
        }

        /// <summary>
        /// Gets whether the device can interact with the EEPROM. Always returns false
        /// </summary>
        public ISmartHandler<bool> CanInteractWithEEPROM {
            get { return SmartHandler.AlwaysFalse; }
        }

        #endregion
    }
}
