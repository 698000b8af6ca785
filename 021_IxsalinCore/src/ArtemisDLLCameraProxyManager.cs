namespace Ixsalin.Core
{
    using System;

    /// <summary>
    /// Manages the cameras found by the Artemis server.
    /// </summary>
    public class ArtemisDLLCameraProxyManager
    {
        private IArtemisDLL dll;

        private IArtemisDLLServerCaller serverCaller;

        private int refreshDevicesCount;

        private SimpleArray<ArtemisDLLCameraProxy> cameras;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemisDLLCameraProxyManager"/> class.
        /// </summary>
        /// <param name="dll">The DLL.</param>
        /// <param name="serverCaller">The server caller.</param>
        public ArtemisDLLCameraProxyManager(IArtemisDLL dll, IArtemisDLLServerCaller serverCaller)
        {
            this.dll = dll;
            this.serverCaller = serverCaller;
            this.refreshDevicesCount = 0;
            this.cameras = new SimpleArray<ArtemisDLLCameraProxy>();
        }

        /// <summary>
        /// Connects to the camera.
        /// </summary>
        /// <param name="iDevice">The i device index obtained by RefreshDevicesCount.</param>
        /// <returns>
        /// The camera handle, or IntPtr.Zero if the server did not respond
        /// </returns>
        public IntPtr ConnectToCamera(int iDevice)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.Connect, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return IntPtr.Zero;
            }

            int id = IxsalinMessageHelper.MultiRead<int>(received);

            IArtemisDLLCameraProxy artemisDLLCameraProxy = this.ObtainCamera(id);
            
            IxsalinMessage<int> finishMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.FinishConnectToCamera, id);
            this.serverCaller.WaitForResponse(finishMessage);

            return artemisDLLCameraProxy.Handle;
        }

        /// <summary>
        /// Connects to a camera, without checking to see if we can communicate with it.
        /// </summary>
        /// <param name="iDevice">The i device.</param>
        public IntPtr QuickConnectToCamera(int iDevice)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.QuickConnect, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return IntPtr.Zero;
            }

            int id = IxsalinMessageHelper.MultiRead<int>(received);

            IArtemisDLLCameraProxy artemisDLLCameraProxy = this.ObtainCamera(id);

            IxsalinMessage<int> finishMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.FinishConnectToCamera, id);
            this.serverCaller.WaitForResponse(finishMessage);

            return artemisDLLCameraProxy.Handle;
        }

        /// <summary>
        /// Connection state of camera pointed to by handle
        /// </summary>
        /// <param name="handle">The handle.</param>
        public ArtemisCameraConnectionState ConnectionState(IntPtr handle)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(handle);
            if (camera == null)
            {
                return ArtemisCameraConnectionState.Unknown;
            }

            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.ConnectionState, camera.CameraID);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisCameraConnectionState.Unknown;
            }

            return IxsalinMessageHelper.MultiRead<ArtemisCameraConnectionState>(received);
        }

        /// <summary>
        /// disconnect from the camera
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns>
        /// bolean TRUE if successful
        /// </returns>
        public bool DisconnectFromCamera(IntPtr handle)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(handle);
            if (camera == null)
            {
                return false;
            }

            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.Disconnect, camera.CameraID);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return false;
            }

            return IxsalinMessageHelper.MultiRead<bool>(received);
        }

        /// <summary>
        /// disconnect all connections to camera
        /// </summary>
        /// <returns>
        /// bolean TRUE if successful
        /// </returns>
        public bool DisconnectAll()
        {
            this.RemoveAll();

            IxsalinMessage sendMessage = new IxsalinMessage(1, ArtemisDLLMessageID.DisconnectAll);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return false;
            }

            return IxsalinMessageHelper.MultiRead<bool>(received);
        }

        /// <summary>
        /// used by the client to say "what devices are out there?" start enumeration of devices
        /// </summary>
        /// <returns>
        /// Count of Artemis devices triggered by another process
        /// </returns>
        public int RefreshDevicesCount()
        {
            this.serverCaller.Cycle();

            return this.RefreshCount();
        }

        /// <summary>
        /// Sets all cameras disconnected.
        /// </summary>
        public void SetAllDisconnected()
        {
            for (int i = 0, imax = this.cameras.Count; i < imax; i++)
            {
                this.cameras[i].SetConnected(false);
            }
        }

        /// <summary>
        /// server uses this to indicate what message to the client
        /// </summary>
        /// <param name="count">The count.</param>
        public void SetRefreshCount(int count)
        {
            this.refreshDevicesCount = count;
        }

        /// <summary>
        /// client uses this to find out what the message was
        /// </summary>
        /// <returns>
        /// The total devices count
        /// </returns>
        private int RefreshCount()
        {
            return this.refreshDevicesCount;
        }

        /// <summary>
        /// Get the device name for the specified device
        /// </summary>
        /// <param name="iDevice">index from 0 to 'Devices Connected'</param>
        /// <param name="pName">name string</param>
        /// <returns>
        /// bool true indicates pName is valid
        /// </returns>
        public bool DeviceName(int iDevice, out string pName)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.DeviceName, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                pName = string.Empty;
                return false;
            }

            int offset = 0;

            bool result = IxsalinMessageHelper.ReadBool(received.Bytes, ref offset);
            string name = IxsalinMessageHelper.ReadString(received.Bytes, ref offset);

            pName = name;

            return result;
        }

        /// <summary>
        /// Get the serial number for the specified device
        /// </summary>
        /// <param name="iDevice">index from 0 to 'Devices Connected'</param>
        /// <param name="pSerial">serial number</param>
        /// <returns>
        /// bool true indicates pSerial is valid
        /// </returns>
        public bool DeviceSerial(int iDevice, out string pSerial)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.DeviceSerial, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                pSerial = string.Empty;
                return false;
            }

            int offset = 0;

            bool result = IxsalinMessageHelper.ReadBool(received.Bytes, ref offset);
            string serialnumber = IxsalinMessageHelper.ReadString(received.Bytes, ref offset);

            pSerial = serialnumber;

            return result;
        }

        /// <summary>
        /// Specifies whether is camera.
        /// </summary>
        /// <param name="iDevice">The i device.</param>
        public bool DeviceIsCamera(int iDevice)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.DeviceIsCamera, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return false;
            }

            return IxsalinMessageHelper.MultiRead<bool>(received);
        }

        /// <summary>
        /// Specify whether device in use
        /// </summary>
        /// <param name="iDevice">The i device.</param>
        public bool DeviceInUse(int iDevice)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.DeviceInUse, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return false;
            }

            return IxsalinMessageHelper.MultiRead<bool>(received);
        }

        public bool DeviceGetVIDPID(int iDevice, out int pid, out int vid)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.DeviceGetVIDPID, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                vid = 0;
                pid = 0;
                return false;
            }

            return IxsalinMessageHelper.MultiRead<bool, int, int>(received, out vid, out pid);
        }

        /// <summary>
        /// Specify whether device present.
        /// </summary>
        /// <param name="iDevice">The i device.</param>
        public bool DeviceIsPresent(int iDevice)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.DevicePresent, iDevice);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return false;
            }

            return IxsalinMessageHelper.MultiRead<bool>(received);
        }

        /// <summary>
        /// Sets the CameraHandle as connected.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="isConnected">The is connected.</param>
        public void SetConnected(int cameraID, bool isConnected)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetConnected(isConnected);
        }

        /// <summary>
        /// Sets the state of the camera.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="cameraState">State of the camera.</param>
        public void SetCameraState(int cameraID, ArtemisCameraState cameraState)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetCameraState(cameraState);
        }

        /// <summary>
        /// Sets the image ready from file.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="xBin">The x bin.</param>
        /// <param name="yBin">The y bin.</param>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="info">The info.</param>
        public void SetImageReadyFromFile(int cameraID, int x, int y, int width, int height, int xBin, int yBin, int fileSize, int startIndex, string info)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetImageReadyFromFile(x, y, width, height, xBin, yBin, fileSize, startIndex, info);
        }

        /// <summary>
        /// Sets the image ready from bytes.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="xBin">The x bin.</param>
        /// <param name="yBin">The y bin.</param>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="imageBuffer">The image buffer.</param>
        /// <param name="startIndex">The start index.</param>
        public void SetImageReadyFromBytes(int cameraID, int x, int y, int width, int height, int xBin, int yBin, int fileSize, IArray<byte> imageBuffer, int startIndex)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetImageReadyFromBytes(x, y, width, height, xBin, yBin, fileSize, imageBuffer, startIndex);
        }

        /// <summary>
        /// Sets the image not ready.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        public void SetImageNotReady(int cameraID)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetImageNotReady();
        }

        /// <summary>
        /// Sets the download percent.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="downloadPercent">The download percent.</param>
        public void SetDownloadPercent(int cameraID, int downloadPercent)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetDownloadPercent(downloadPercent);
        }

        /// <summary>
        /// Sets the exposure start time info.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="lastExposureLength">Length of the last exposure.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        public void SetExposureStartTimeInfo(int cameraID, float lastExposureLength, DateTime startTime, DateTime endTime)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetExposureStartTimeInfo(lastExposureLength, startTime, endTime);
        }

        /// <summary>
        /// Sets the in dark mode.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="inDarkMode">if set to <c>true</c> [in dark mode].</param>
        public void SetInDarkMode(int cameraID, bool inDarkMode)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.SetInDarkMode(inDarkMode);
        }

        /// <summary>
        /// Sets the sensor info.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="nSensor">The n sensor.</param>
        /// <param name="temps">The temps.</param>
        /// <param name="sensorError">The sensor error.</param>
        public void UpdateSensorInfo(int cameraID, int nSensor, int[] temps, ArtemisError sensorError)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.TemperatureControl.UpdateSensorInfo(nSensor, temps, sensorError);
        }

        /// <summary>
        /// Sets the cooler flags.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="flags">The flags.</param>
        public void UpdateCoolingFlags(IntPtr handle, int flags)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(handle);
            if (camera == null)
            {
                return;
            }

            camera.TemperatureControl.UpdateCoolingFlags(flags);
        }

        /// <summary>
        /// Sets the cooling info.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="level">The level.</param>
        /// <param name="minlvl">The minlvl.</param>
        /// <param name="maxlvl">The maxlvl.</param>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="coolerError">The cooler error.</param>
        public void UpdateCoolingInfo(int cameraID, int flags, int level, int minlvl, int maxlvl, int setpoint, ArtemisError coolerError)
        {
            ArtemisDLLCameraProxy camera = this.FindActualCamera(cameraID);
            if (camera == null)
            {
                return;
            }

            camera.TemperatureControl.UpdateCoolingInfo(flags, level, minlvl, maxlvl, setpoint, coolerError);
        }

        /// <summary>
        /// Obtains a camera.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        private IArtemisDLLCameraProxy ObtainCamera(int cameraID)
        {
            int lmax;
            {
                lmax = this.cameras.Count;
                for (int l = 0; l < lmax; l++)
                {
                    if (this.cameras[l].CameraID == cameraID)
                    {
                        return this.cameras[l];
                    }
                }
            }

            ArtemisDLLCameraProxy camera = new ArtemisDLLCameraProxy(this.dll, cameraID, this.serverCaller);
            this.cameras.Add(camera, true);
            return camera;
        }

        /// <summary>
        /// Finds the actual camera.
        /// </summary>
        /// <param name="id">The id.</param>
        private ArtemisDLLCameraProxy FindActualCamera(int id)
        {
            for (int j = 0, jmax = this.cameras.Count; j < jmax; j++)
            {
                if (this.cameras[j].CameraID == id)
                {
                    return this.cameras[j];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the actual camera.
        /// </summary>
        /// <param name="handle">The handle.</param>
        private ArtemisDLLCameraProxy FindActualCamera(IntPtr handle)
        {
            for (int j = 0, jmax = this.cameras.Count; j < jmax; j++)
            {
                if (this.cameras[j].Handle == handle)
                {
                    return this.cameras[j];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the camera.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        public IArtemisDLLCameraProxy FindCamera(int cameraID)
        {
            return this.FindActualCamera(cameraID);
        }

        /// <summary>
        /// Finds the camera.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public IArtemisDLLCameraProxy FindCamera(IntPtr handle)
        {
            return this.FindActualCamera(handle);
        }

        /// <summary>
        /// Removes the camera.
        /// </summary>
        /// <param name="handle">The handle.</param>
        private void RemoveCamera(IntPtr handle)
        {
            for (int j = 0, jmax = this.cameras.Count; j < jmax; j++)
            {
                if (this.cameras[j].Handle == handle)
                {
                    this.cameras[j].Shutdown();
                    this.cameras.RemoveAt(j);
                    return;
                }
            }
        }

        /// <summary>
        /// remove all cameras.
        /// </summary>
        private void RemoveAll()
        {
            for (int j = 0, jmax = this.cameras.Count; j < jmax; j++)
            {
                this.cameras[j].Shutdown();
            }

            this.cameras.Clear();
        }
    }
}
