namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// Implementation of <see cref="IEEPDevice"/> Interface
    /// </summary>
    public class EEPDevice : IEEPDevice
    {
        private IntPtr handle;
        private IArtemisDLL artemisDLL;

        private SmartHandler<bool> canInteractWithEEPROM;

        /// <summary>
        /// Constructs a new instance of the EEPDevice class.
        /// </summary>
        /// <param name="artemisDLL">The Artemis DLL to use</param>
        public EEPDevice(IArtemisDLL artemisDLL) {
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;

            canInteractWithEEPROM = new SmartHandler<bool>(false);
        }

        /// <summary>
        /// Sets the current connected handle
        /// </summary>
        /// <param name="handle">Handle of the connected camera. Can be IntPtr.Zero to reset</param>
        public void SetHandle(IntPtr handle) {
            this.handle = handle;
            canInteractWithEEPROM.Value = artemisDLL.CanInteractWithEEPROM(handle);
        }

        /// <summary>
        /// Writes the data to the EEPROM
        /// </summary>
        /// <param name="address">The address to write the EEPROM to</param>
        /// <param name="data">The data to write</param>
        /// <returns>Returns any error that occurs</returns>
        public ArtemisError WriteToEEPROM(int address, IArray<byte> data) {
            if (handle == IntPtr.Zero) { return ArtemisError.NotConnected; }
            if (!canInteractWithEEPROM.Value) { return ArtemisError.NotConnected; }
            return artemisDLL.WriteToEEPROM(handle, address, data);
        }

        /// <summary>
        /// Reads from the EEPROM
        /// </summary>
        /// <param name="address">The address to read from</param>
        /// <param name="length">The length to read</param>
        /// <param name="data">The data that gets returned</param>
        /// <returns>Returns any error that occurs</returns>
        public ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data) {
            if (handle == IntPtr.Zero) { data = SimpleArray<byte>.Empty; return ArtemisError.NotConnected; }
            if (!canInteractWithEEPROM.Value) { data = null; ; return ArtemisError.NotConnected; }
            return artemisDLL.ReadFromEEPROM(handle, address, length, out data);
        }

        /// <summary>
        /// Gets whether this device can interact with the EEPROM
        /// </summary>
        /// <remarks>See <see cref="IEEPDevice.CanInteractWithEEPROM"/></remarks>
        public ISmartHandler<bool> CanInteractWithEEPROM {
            get { return canInteractWithEEPROM; }
        }
    }
}
