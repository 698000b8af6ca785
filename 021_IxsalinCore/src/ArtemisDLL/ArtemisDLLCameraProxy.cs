using System;
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    /// <summary>
    /// One camera of the Artemis server, seen through the server caller. Requests carry the camera
    /// id first; replies start with the result. The server pushes the camera state, the image
    /// and the temperatures, which the manager passes on through the Set and Update methods.
    /// </summary>
    public class ArtemisDLLCameraProxy : IArtemisDLLCameraProxy
    {
        private static int handleCounter;

        private IArtemisDLLServerCaller serverCaller;
        private ArtemisDLLTemperatureControlProxy temperatureControl;
        private ArtemisDLLImageBufferManager imageBuffers;

        private ArtemisCameraState cameraState;
        private bool imageReady;
        private int downloadPercent;
        private int imageX, imageY, imageWidth, imageHeight, imageBinX, imageBinY;

        public ArtemisDLLCameraProxy(IArtemisDLL dll, int cameraID, IArtemisDLLServerCaller serverCaller)
        {
            this.CameraID = cameraID;
            this.serverCaller = serverCaller;
            this.Handle = new IntPtr(System.Threading.Interlocked.Increment(ref handleCounter));
            this.temperatureControl = new ArtemisDLLTemperatureControlProxy(cameraID, serverCaller);
            this.EEPDevice = new ArtemisDLLEEPDevice2Proxy(cameraID, serverCaller);
            this.CameraSpecificOptions = new ArtemisDLLCameraSpecificOptionsProxy(cameraID, serverCaller);
            this.imageBuffers = new ArtemisDLLImageBufferManager();
            this.cameraState = ArtemisCameraState.Idle;
            this.imageBinX = 1;
            this.imageBinY = 1;
        }

        public int CameraID { get; private set; }
        public IntPtr Handle { get; private set; }
        public bool IsConnected { get; private set; }

        public IArtemisDLLTemperatureControlProxyEditor TemperatureControl { get { return temperatureControl; } }
        IArtemisDLLTemperatureControlProxy IArtemisDLLCameraProxy.TemperatureControl { get { return temperatureControl; } }
        public IArtemisDLLEEPDevice2Proxy EEPDevice { get; private set; }
        public IArtemisDLLCameraSpecificOptionsProxy CameraSpecificOptions { get; private set; }

        #region Pushed by the server
        public void SetConnected(bool isConnected) { IsConnected = isConnected; }
        public void SetCameraState(ArtemisCameraState state) { cameraState = state; }
        public void SetImageNotReady() { imageReady = false; }
        public void SetDownloadPercent(int percent) { downloadPercent = percent; }
        public void SetExposureStartTimeInfo(float lastExposureLength, DateTime startTime, DateTime endTime) { }
        public void SetInDarkMode(bool inDarkMode) { }

        public void SetImageReadyFromFile(int x, int y, int width, int height, int xBin, int yBin, int fileSize, int startIndex, string info)
        {
            imageBuffers.SetFromFile(fileSize, 2 * width * height, startIndex, info);
            SetImage(x, y, width, height, xBin, yBin);
        }

        public void SetImageReadyFromBytes(int x, int y, int width, int height, int xBin, int yBin, int fileSize, IArray<byte> imageBuffer, int startIndex)
        {
            imageBuffers.SetFromBytes(2 * width * height, imageBuffer, startIndex);
            SetImage(x, y, width, height, xBin, yBin);
        }

        private void SetImage(int x, int y, int width, int height, int xBin, int yBin)
        {
            imageX = x;
            imageY = y;
            imageWidth = width;
            imageHeight = height;
            imageBinX = xBin;
            imageBinY = yBin;
            imageReady = true;
        }

        public void Shutdown()
        {
            imageBuffers.Shutdown();
        }
        #endregion

        #region Camera details
        public ArtemisError CameraSerial(out int flags, out int serial)
        {
            flags = 0;
            serial = 0;
            IIxsalinMessage received = Send(ArtemisDLLMessageID.CameraSerial);
            return received == null ? ArtemisError.OperationFailed : IxsalinMessageHelper.MultiRead<ArtemisError, int, int>(received, out flags, out serial);
        }

        public ArtemisError ColourProperties(out ArtemisColourType colourType, out int normalOffsetX, out int normalOffsetY, out int previewOffsetX, out int previewOffsetY)
        {
            colourType = ArtemisColourType.ARTEMIS_COLOUR_UNKNOWN;
            normalOffsetX = normalOffsetY = previewOffsetX = previewOffsetY = 0;
            IIxsalinMessage received = Send(ArtemisDLLMessageID.ColourProperties);
            if (received == null)
                return ArtemisError.OperationFailed;
            return IxsalinMessageHelper.MultiRead<ArtemisError, ArtemisColourType, int, int, int, int>(received, out colourType, out normalOffsetX, out normalOffsetY, out previewOffsetX, out previewOffsetY);
        }

        /// <summary>
        /// The reply holds the result and then the SDK's properties structure (see ArtemisProperties).
        /// </summary>
        public ArtemisError Properties(out ArtemisPropertiesWrapper properties)
        {
            properties = new ArtemisPropertiesWrapper();
            IIxsalinMessage received = Send(ArtemisDLLMessageID.Properties);
            if (received == null)
                return ArtemisError.OperationFailed;
            ArtemisProperties p;
            ArtemisError error = IxsalinMessageHelper.MultiRead<ArtemisError, ArtemisProperties>(received, out p);
            if (error != ArtemisError.OK || p == null)
                return error;
            properties.Protocol = p.Protocol;
            properties.NPixelsX = p.NPixelsX;
            properties.NPixelsY = p.NPixelsY;
            properties.PixelMicronsX = p.PixelMicronsX;
            properties.PixelMicronsY = p.PixelMicronsY;
            properties.CCDFlags = p.CCDFlags;
            properties.Cameraflags = p.Cameraflags;
            properties.Description = p.Description;
            properties.Manufacturer = p.Manufacturer;
            return error;
        }
        #endregion

        #region Exposure
        public ArtemisError StartExposure(float seconds)
        {
            return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, float>(1, ArtemisDLLMessageID.StartExposure, CameraID, seconds)));
        }

        public ArtemisError AbortExposure() { return Result(Send(ArtemisDLLMessageID.AbortExposure)); }
        public ArtemisError StopExposure() { return Result(Send(ArtemisDLLMessageID.StopExposure)); }
        public bool ImageReady() { return imageReady; }
        public bool ImageFailed() { return cameraState == ArtemisCameraState.Error; }
        public ArtemisCameraState CameraState() { return cameraState; }
        public int DownloadPercent() { return downloadPercent; }

        public ArtemisError GetImageData(out int x, out int y, out int w, out int h, out int binx, out int biny)
        {
            x = imageX;
            y = imageY;
            w = imageWidth;
            h = imageHeight;
            binx = imageBinX;
            biny = imageBinY;
            return imageReady ? ArtemisError.OK : ArtemisError.OperationFailed;
        }

        public IntPtr ImageBuffer()
        {
            return imageBuffers.Current().Pointer;
        }
        #endregion

        #region Frame
        public ArtemisError Bin(int x, int y) { return Call(ArtemisDLLMessageID.Bin, x, y); }
        public ArtemisError GetBin(out int x, out int y) { return Get(ArtemisDLLMessageID.GetBin, out x, out y); }
        public ArtemisError GetMaxBin(out int x, out int y) { return Get(ArtemisDLLMessageID.GetMaxBin, out x, out y); }
        public ArtemisError SubframePos(int x, int y) { return Call(ArtemisDLLMessageID.SubframePos, x, y); }
        public ArtemisError SubframeSize(int w, int h) { return Call(ArtemisDLLMessageID.SubframeSize, w, h); }
        public ArtemisError SetSubSample(bool bSub) { return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, bool>(1, ArtemisDLLMessageID.SetSubSample, CameraID, bSub))); }
        public ArtemisError AutoAdjustBlackLevel(bool bEnable) { return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, bool>(1, ArtemisDLLMessageID.AutoAdjustBlackLevel, CameraID, bEnable))); }

        public ArtemisError GetSubframe(out int x, out int y, out int w, out int h)
        {
            x = y = w = h = 0;
            IIxsalinMessage received = Send(ArtemisDLLMessageID.GetSubframe);
            return received == null ? ArtemisError.OperationFailed : IxsalinMessageHelper.MultiRead<ArtemisError, int, int, int, int>(received, out x, out y, out w, out h);
        }

        public ArtemisError Subframe(int x, int y, int w, int h)
        {
            return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, int, int, int, int>(1, ArtemisDLLMessageID.Subframe, CameraID, x, y, w, h)));
        }
        #endregion

        #region Column repair (the server has no messages for it)
        public IArray<int> GetColumnRepairColumns() { return SimpleArray<int>.Empty; }
        public bool SetColumnRepairColumns(IArray<int> columns) { return false; }
        public bool ClearColumnRepairColumns() { return false; }
        public bool SetColumnRepairFixColumns(bool fix) { return false; }
        public bool GetColumnRepairFixColumns() { return false; }
        public bool GetColumnRepairCanFixColumns() { return false; }
        #endregion

        #region Gain and firmware
        public bool GetGain(bool isPreview, out int gain, out int offset)
        {
            gain = offset = 0;
            IIxsalinMessage received = serverCaller.WaitForResponse(new IxsalinMessage<int, bool>(1, ArtemisDLLMessageID.GetGain, CameraID, isPreview));
            return received != null && IxsalinMessageHelper.MultiRead<bool, int, int>(received, out gain, out offset);
        }

        public bool HasGain()
        {
            IIxsalinMessage received = Send(ArtemisDLLMessageID.HasGain);
            return received != null && IxsalinMessageHelper.MultiRead<bool>(received);
        }

        public bool SetGain(bool isPreview, int gain, int offset)
        {
            IIxsalinMessage received = serverCaller.WaitForResponse(new IxsalinMessage<int, bool, int, int>(1, ArtemisDLLMessageID.SetGain, CameraID, isPreview, gain, offset));
            return received != null && IxsalinMessageHelper.MultiRead<bool>(received);
        }

        public bool CanUploadFirmware()
        {
            IIxsalinMessage received = Send(ArtemisDLLMessageID.CanUploadFirmware);
            return received != null && IxsalinMessageHelper.MultiRead<bool>(received);
        }

        public ArtemisError UploadFirmware(string fileName)
        {
            return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, string>(1, ArtemisDLLMessageID.UploadFirmware, CameraID, fileName)));
        }
        #endregion

        #region Shutter
        public ArtemisError CanControlShutter(out bool canControl) { return Get(ArtemisDLLMessageID.CanControlShutter, out canControl); }
        public ArtemisError OpenShutter() { return Result(Send(ArtemisDLLMessageID.OpenShutter)); }
        public ArtemisError CloseShutter() { return Result(Send(ArtemisDLLMessageID.CloseShutter)); }
        public ArtemisError CanSetShutterSpeed(out bool canSetShutterSpeed) { return Get(ArtemisDLLMessageID.CanSetShutterSpeed, out canSetShutterSpeed); }
        public ArtemisError GetShutterSpeed(out int speed) { return Get(ArtemisDLLMessageID.GetShutterSpeed, out speed); }

        public ArtemisError SetShutterSpeed(int speed)
        {
            return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, int>(1, ArtemisDLLMessageID.SetShutterSpeed, CameraID, speed)));
        }
        #endregion

        private IIxsalinMessage Send(int methodID)
        {
            return serverCaller.WaitForResponse(new IxsalinMessage<int>(1, methodID, CameraID));
        }

        private ArtemisError Call(int methodID, int a, int b)
        {
            return Result(serverCaller.WaitForResponse(new IxsalinMessage<int, int, int>(1, methodID, CameraID, a, b)));
        }

        private ArtemisError Get<T>(int methodID, out T value)
        {
            value = default(T);
            IIxsalinMessage received = Send(methodID);
            return received == null ? ArtemisError.OperationFailed : IxsalinMessageHelper.MultiRead<ArtemisError, T>(received, out value);
        }

        private ArtemisError Get(int methodID, out int a, out int b)
        {
            a = b = 0;
            IIxsalinMessage received = Send(methodID);
            return received == null ? ArtemisError.OperationFailed : IxsalinMessageHelper.MultiRead<ArtemisError, int, int>(received, out a, out b);
        }

        private static ArtemisError Result(IIxsalinMessage received)
        {
            return received == null ? ArtemisError.OperationFailed : IxsalinMessageHelper.MultiRead<ArtemisError>(received);
        }
    }
}
