namespace Ixsalin.Core
{
    using System;

    /// <summary>
    /// EEP2 proxy.
    /// </summary>
    public class ArtemisDLLEEPDevice2Proxy : IArtemisDLLEEPDevice2Proxy
    {
        /// <summary>
        /// Camera id.
        /// </summary>
        private int cameraID;

        /// <summary>
        /// server caller
        /// </summary>
        private IArtemisDLLServerCaller serverCaller;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemisDLLEEPDevice2Proxy"/> class.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="serverCaller">The server caller.</param>
        public ArtemisDLLEEPDevice2Proxy(int cameraID, IArtemisDLLServerCaller serverCaller)
        {
            this.cameraID = cameraID;
            this.serverCaller = serverCaller;
        }

        /// <summary>
        /// Query whether it is valid to call the Read/Write EEPROM APIs on the current hardware.
        /// </summary>
        /// <returns>TRUE if the Read/Write EEPROM APIs can be used with the camera</returns>
        public bool CanInteractWithEEPROM()
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.CanInteractWithEEPROM, this.cameraID);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return false;
            }

            bool result;
            IxsalinMessageHelper.MultiRead<int, bool>(received, out result);

            return result;
        }

        /// <summary>
        /// Write to the camera's EEPROM.
        /// </summary>
        /// <param name="password">Use "writeeep" to write EEPROM</param>
        /// <param name="address">Address from start of EEPROM to write to</param>
        /// <param name="length">Number of bytes to write (use 0 or -1 to write as much data as Data can supply)</param>
        /// <param name="data">Data to write to the EEPROM. Can be any length as determined by Length parameter</param>
        public ArtemisError WriteToEEPROM(string password, int address, int length, IArray<byte> data)
        {
            IxsalinMessageCustom sendMessage = new IxsalinMessageCustom(1, ArtemisDLLMessageID.WriteToEEPROM);
            sendMessage.AddData<int>(this.cameraID);
            sendMessage.AddData<string>(password);
            sendMessage.AddData<int>(address);
            sendMessage.AddBytes(data, (length > 0 && length < data.Count) ? length : data.Count);

            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            return IxsalinMessageHelper.MultiRead<ArtemisError>(received);
        }

        /// <summary>
        /// Read from the camera's EEPROM.
        /// </summary>
        /// <param name="password">Use "readeep" to read EEPROM</param>
        /// <param name="address">Address from start of EEPROM to read from</param>
        /// <param name="length">Number of bytes to read</param>
        /// <param name="data">Buffer to receive the read EEPROM data, must be at least 'Length' bytes long</param>
        public ArtemisError ReadFromEEPROM(string password, int address, int length, out IArray<byte> data)
        {
            IxsalinMessageCustom sendMessage = new IxsalinMessageCustom(1, ArtemisDLLMessageID.ReadFromEEPROM);
            sendMessage.AddData<int>(this.cameraID);
            sendMessage.AddData<string>(password);
            sendMessage.AddData<int>(address);
            sendMessage.AddData<int>(length);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                data = SimpleArray<byte>.Empty;
                return ArtemisError.OperationFailed;
            }

            int offset = 0;
            ArtemisError err = IxsalinMessageHelper.Read<ArtemisError>(received, ref offset);
            int nmrBytes;
            data = IxsalinMessageHelper.ReadBytes(received.Bytes, out nmrBytes, ref offset);

            return err;
        }
    }
}
