namespace Ixsalin.Core
{
    /// <summary>
    /// Camera Specific Options proxy.
    /// </summary>
    public class ArtemisDLLCameraSpecificOptionsProxy : IArtemisDLLCameraSpecificOptionsProxy
    {
        /// <summary>
        /// id of camera
        /// </summary>
        private int cameraID;

        /// <summary>
        /// server caller.
        /// </summary>
        private IArtemisDLLServerCaller serverCaller;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemisDLLCameraSpecificOptionsProxy"/> class.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="serverCaller">The server caller.</param>
        public ArtemisDLLCameraSpecificOptionsProxy(int cameraID, IArtemisDLLServerCaller serverCaller)
        {
            this.cameraID = cameraID;
            this.serverCaller = serverCaller;
        }

        /// <summary>
        /// Some Camera Specific Options require extra data which is not suitable for inclusion in
        /// the ARTEMISPROPERTIES structure. These options include the Xeo Ethernet networking
        /// variables. For these Camera Specific Options you should use this function to interrogate
        /// the API. You will then receive a positive response if the Camera Specific Option exists,
        /// and you may subsequently call CameraSpecificOptionGetData and
        /// CameraSpecificOptionSetData to access the associated data.
        /// </summary>
        /// <param name="id">ID of the Camera Specific Option of interest.</param>
        public bool HasCameraSpecificOption(ushort id)
        {
            IxsalinMessage<int, ushort> sendMessage = new IxsalinMessage<int, ushort>(1, ArtemisDLLMessageID.HasCameraSpecificOption, this.cameraID, id);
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
        /// Camera Specific Option Get data.
        /// </summary>
        /// <param name="id">ID of the Camera Specific Option.</param>
        /// <param name="data">buffer to receive the data. Specify NULL if you wish to obtain the buffer length</param>
        /// <param name="dataLength">length of the data buffer.</param>
        /// <param name="actualLength">number of bytes copied, or the buffer length if data is NULL</param>
        public ArtemisError CameraSpecificOptionGetData(ushort id, out IArray<byte> data, int dataLength, out int actualLength)
        {
            IxsalinMessageCustom sendMessage = new IxsalinMessageCustom(1, ArtemisDLLMessageID.CameraSpecificOptionGetData);
            sendMessage.AddData<int>(this.cameraID);
            sendMessage.AddData<ushort>(id);
            sendMessage.AddData<int>(dataLength);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);

            if (received == null)
            {
                data = SimpleArray<byte>.Empty;
                actualLength = 0;
                return ArtemisError.OperationFailed;
            }

            int offset = 0;
            ArtemisError err = IxsalinMessageHelper.Read<ArtemisError>(received, ref offset);
            if (err != ArtemisError.OK)
            {
                data = SimpleArray<byte>.Empty;
                actualLength = 0;
                return err;
            }

            data = IxsalinMessageHelper.ReadBytes(received.Bytes, out actualLength, ref offset);

            return err;
        }

        /// <summary>
        /// Camera Specific Option Set Data.
        /// </summary>
        /// <param name="id">ID of the Camera Specific Option.</param>
        /// <param name="data">buffer containing the data you wish to set.</param>
        /// <param name="dataLength">length of the data buffer.</param>
        public ArtemisError CameraSpecificOptionSetData(ushort id, IArray<byte> data, int dataLength)
        {
            IxsalinMessageCustom sendMessage = new IxsalinMessageCustom(1, ArtemisDLLMessageID.CameraSpecificOptionSetData);
            sendMessage.AddData<int>(this.cameraID);
            sendMessage.AddData<ushort>(id);
            sendMessage.AddBytes(data, dataLength);

            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            int offset = 0;
            return IxsalinMessageHelper.Read<ArtemisError>(received, ref offset);
        }
    }
}
