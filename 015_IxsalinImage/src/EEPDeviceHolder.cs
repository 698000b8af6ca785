namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// A holder for an EEPDevice. Can change to the relevant device when the camera changes
    /// </summary>
    /// <remarks>
    /// An empty holder will simply do nothing
    /// </remarks>
    public class EEPDeviceHolder : IEEPDevice
    {
        private IEEPDevice eepDevice;
        private SmartHandlerHolder<bool> canInteractWithEEPROM;

        /// <summary>
        /// Constructs a new instance of the EEPDeviceHolder class
        /// </summary>
        public EEPDeviceHolder() {
            canInteractWithEEPROM = new SmartHandlerHolder<bool>(false);
        }

        /// <summary>
        /// Clears the held device
        /// </summary>
        public void Clear() {
            Set(null);
        }

        /// <summary>
        /// Sets the held device
        /// </summary>
        /// <param name="value">The device to hold</param>
        public void Set(IEEPDevice value) {
            eepDevice = value;
            if (value == null) {
                canInteractWithEEPROM.Clear();
                return;
            }
            canInteractWithEEPROM.SetHandler(value.CanInteractWithEEPROM);
        }

        /// <summary>
        /// Writes data to the EEPROM
        /// </summary>
        /// <param name="address">The address to write to</param>
        /// <param name="data">The data to write</param>
        /// <returns>Returns the ArtemisError</returns>
        public ArtemisError WriteToEEPROM(int address, IArray<byte> data) {
            if (eepDevice == null) { return ArtemisError.NotConnected; }
            return eepDevice.WriteToEEPROM(address, data);
        }

        /// <summary>
        /// Reads data from the EEPROM
        /// </summary>
        /// <param name="address">The address to read from</param>
        /// <param name="length">The length to read</param>
        /// <param name="data">The data to read</param>
        /// <returns>Returns any error that occurred</returns>
        public ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data) {
            if (eepDevice == null) { data = null; return ArtemisError.NotConnected; }
            return eepDevice.ReadFromEEPROM(address, length, out data);
        }


        /// <summary>
        /// Gets whether the device can interact with the EEPROM
        /// </summary>
        public ISmartHandler<bool> CanInteractWithEEPROM {
            get { return canInteractWithEEPROM; }
        }
    }
}
