using System;
using System.Text;
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    /// <summary>
    /// IArtemisDLL over the camera SDK's native ArtemisHsc.dll, called in this process.
    /// The static members are the calls that callers make without an IArtemisDLL; where one has
    /// the signature of an interface method, that method is implemented explicitly and calls it.
    /// </summary>
    public class ArtemisDLLWrapper : IArtemisDLL
    {
        private const int OK = 0;
        private const int TextLength = 256;
        private const int InfinityEEPLength = 4000;
        private const int MaxColumnRepairColumns = 1024;

        private static readonly object padlock = new object();

        // The native side keeps only a function pointer, so the delegates are kept alive here.
        private static ArtemisSetFastCallback fastCallback;
        private static ArtemisSetFastCallbackEx fastCallbackEx;

        private SmartHandler<bool> isConnectedToService;
        private SmartHandler<int> apiVersion;
        private SmartHandler<int> dllVersion;

        public ArtemisDLLWrapper()
        {
            isConnectedToService = new SmartHandler<bool>(true);
        }

        public ISmartHandler<bool> IsConnectedToService { get { return isConnectedToService; } }

        public ISmartHandler<int> APIVersion
        {
            get
            {
                lock (padlock)
                {
                    if (apiVersion == null)
                        apiVersion = new SmartHandler<int>(ArtemisHscNative.ArtemisAPIVersion());
                    return apiVersion;
                }
            }
        }

        public ISmartHandler<int> DLLVersion
        {
            get
            {
                lock (padlock)
                {
                    if (dllVersion == null)
                        dllVersion = new SmartHandler<int>(ArtemisHscNative.ArtemisDLLVersion());
                    return dllVersion;
                }
            }
        }

        public void Shutdown()
        {
            ArtemisHscNative.ArtemisDisconnectAll();
        }

        #region Static calls
        public static void SetAllowBlankCameras(bool allow)
        {
            ArtemisHscNative.ArtemisSetAllowBlankCameras(allow);
        }

        public static bool Reconnect(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisReconnect(handle) == OK;
        }

        public static bool PrechargeMode(IntPtr handle, ArtemisPrechargeMode mode)
        {
            return ArtemisHscNative.ArtemisPrechargeMode(handle, (int)mode) == OK;
        }

        public static ArtemisProcessing GetProcessing(IntPtr handle)
        {
            return (ArtemisProcessing)ArtemisHscNative.ArtemisGetProcessing(handle);
        }

        public static bool SetProcessing(IntPtr handle, ArtemisProcessing processing)
        {
            return ArtemisHscNative.ArtemisSetProcessing(handle, (int)processing) == OK;
        }

        public static bool TriggeredExposure(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisTriggeredExposure(handle, isOn) == OK;
        }

        public static bool InfinityReadEEP(IntPtr handle, out IArray<byte> data)
        {
            byte[] bytes = new byte[InfinityEEPLength];
            if (ArtemisHscNative.ArtemisInfinityReadEEP(handle, bytes, bytes.Length) != OK)
            {
                data = new RawArray<byte>(new byte[0]);
                return false;
            }
            data = new RawArray<byte>(bytes);
            return true;
        }

        public static bool InfinityWriteEEP(IntPtr handle, IArray<byte> data)
        {
            byte[] bytes = ToArray(data);
            return ArtemisHscNative.ArtemisInfinityWriteEEP(handle, bytes, bytes.Length) == OK;
        }

        public static bool SetAmplifierSwitched(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisSetAmplifierSwitched(handle, isOn) == OK;
        }

        public static bool SetColumnRepairFixColumns(IntPtr handle, bool fix)
        {
            return ArtemisHscNative.ArtemisSetColumnRepairFixColumns(handle, fix) == OK;
        }

        public static bool GetColumnRepairFixColumns(IntPtr handle)
        {
            int fix;
            return ArtemisHscNative.ArtemisGetColumnRepairFixColumns(handle, out fix) == OK && fix != 0;
        }

        public static bool GetColumnRepairCanFixColumns(IntPtr handle)
        {
            int canFix;
            return ArtemisHscNative.ArtemisGetColumnRepairCanFixColumns(handle, out canFix) == OK && canFix != 0;
        }

        public static float ExposureTimeRemaining(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisExposureTimeRemaining(handle);
        }

        public static float LastExposureDuration(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisLastExposureDuration(handle);
        }

        public static string LastStartTime(IntPtr handle)
        {
            StringBuilder time = new StringBuilder(TextLength);
            if (ArtemisHscNative.ArtemisLastStartTime(handle, time) != OK)
                return string.Empty;
            return time.ToString();
        }

        public static bool SetPreview(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisSetPreview(handle, isOn) == OK;
        }

        public static bool SetDarkMode(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisSetDarkMode(handle, isOn) == OK;
        }

        public static int PulseGuide(IntPtr handle, int axis, int ms)
        {
            return ArtemisHscNative.ArtemisPulseGuide(handle, axis, ms);
        }

        public static int StopGuiding(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisStopGuiding(handle);
        }

        public static bool HighPriority(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisHighPriority(handle, isOn) == OK;
        }

        bool IArtemisDLL.SetAmplifierSwitched(IntPtr handle, bool isOn) { return SetAmplifierSwitched(handle, isOn); }
        bool IArtemisDLL.SetColumnRepairFixColumns(IntPtr handle, bool fix) { return SetColumnRepairFixColumns(handle, fix); }
        bool IArtemisDLL.GetColumnRepairFixColumns(IntPtr handle) { return GetColumnRepairFixColumns(handle); }
        bool IArtemisDLL.GetColumnRepairCanFixColumns(IntPtr handle) { return GetColumnRepairCanFixColumns(handle); }
        float IArtemisDLL.ExposureTimeRemaining(IntPtr handle) { return ExposureTimeRemaining(handle); }
        float IArtemisDLL.LastExposureDuration(IntPtr handle) { return LastExposureDuration(handle); }
        string IArtemisDLL.LastStartTime(IntPtr handle) { return LastStartTime(handle); }
        bool IArtemisDLL.SetPreview(IntPtr handle, bool isOn) { return SetPreview(handle, isOn); }
        bool IArtemisDLL.SetDarkMode(IntPtr handle, bool isOn) { return SetDarkMode(handle, isOn); }
        int IArtemisDLL.PulseGuide(IntPtr handle, int axis, int ms) { return PulseGuide(handle, axis, ms); }
        int IArtemisDLL.StopGuiding(IntPtr handle) { return StopGuiding(handle); }
        bool IArtemisDLL.HighPriority(IntPtr handle, bool isOn) { return HighPriority(handle, isOn); }
        #endregion

        #region Connection
        public IntPtr Connect(int device)
        {
            return ArtemisHscNative.ArtemisConnect(device);
        }

        public IntPtr QuickConnect(int device)
        {
            return ArtemisHscNative.ArtemisQuickConnect(device);
        }

        public ArtemisCameraConnectionState ConnectionState(IntPtr handle)
        {
            return (ArtemisCameraConnectionState)ArtemisHscNative.ArtemisConnectionState(handle);
        }

        public bool IsConnected(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisIsConnected(handle);
        }

        public bool Disconnect(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisDisconnect(handle);
        }

        public bool DisconnectAll()
        {
            return ArtemisHscNative.ArtemisDisconnectAll();
        }
        #endregion

        #region Camera details
        public bool Amplifier(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisAmplifier(handle, isOn) == OK;
        }

        public bool CameraSerial(IntPtr handle, out int flags, out int serial)
        {
            return ArtemisHscNative.ArtemisCameraSerial(handle, out flags, out serial) == OK;
        }

        public bool CameraSerialEx(IntPtr handle, out string serial)
        {
            StringBuilder text = new StringBuilder(TextLength);
            bool ok = ArtemisHscNative.ArtemisCameraSerialEx(handle, text) == OK;
            serial = ok ? text.ToString() : string.Empty;
            return ok;
        }

        public bool Properties(IntPtr handle, out ArtemisPropertiesWrapper properties)
        {
            ArtemisHscNative.Properties p;
            properties = new ArtemisPropertiesWrapper();
            if (ArtemisHscNative.ArtemisProperties(handle, out p) != OK)
                return false;
            properties.Protocol = p.Protocol;
            properties.NPixelsX = p.nPixelsX;
            properties.NPixelsY = p.nPixelsY;
            properties.PixelMicronsX = p.PixelMicronsX;
            properties.PixelMicronsY = p.PixelMicronsY;
            properties.CCDFlags = p.ccdflags;
            properties.Cameraflags = p.cameraflags;
            properties.Description = p.Description ?? string.Empty;
            properties.Manufacturer = p.Manufacturer ?? string.Empty;
            return true;
        }

        public bool ColourProperties(IntPtr handle, out ArtemisColourType colourType, out int normalOffsetX, out int normalOffsetY, out int previewOffsetX, out int previewOffsetY)
        {
            return ArtemisHscNative.ArtemisColourProperties(handle, out colourType, out normalOffsetX, out normalOffsetY, out previewOffsetX, out previewOffsetY) == OK;
        }

        public ArtemisCameraFamily CameraFamily(IntPtr handle)
        {
            return (ArtemisCameraFamily)ArtemisHscNative.ArtemisCameraFamily(handle);
        }

        public ArtemisSensorName SensorName(IntPtr handle)
        {
            return (ArtemisSensorName)ArtemisHscNative.ArtemisSensorName(handle);
        }
        #endregion

        #region Devices
        public bool DeviceName(int device, out string name)
        {
            StringBuilder text = new StringBuilder(TextLength);
            bool ok = ArtemisHscNative.ArtemisDeviceName(device, text);
            name = ok ? text.ToString() : string.Empty;
            return ok;
        }

        public bool DeviceSerial(int device, out string serial)
        {
            StringBuilder text = new StringBuilder(TextLength);
            bool ok = ArtemisHscNative.ArtemisDeviceSerial(device, text);
            serial = ok ? text.ToString() : string.Empty;
            return ok;
        }

        public bool DeviceIsCamera(int device)
        {
            return ArtemisHscNative.ArtemisDeviceIsCamera(device);
        }

        public bool DeviceHasFilterWheel(int device)
        {
            return ArtemisHscNative.ArtemisDeviceHasFilterWheel(device);
        }

        public bool DevicePresent(int device)
        {
            return ArtemisHscNative.ArtemisDevicePresent(device);
        }

        public bool DeviceGetVIDPID(int device, out int vid, out int pid)
        {
            return ArtemisHscNative.ArtemisDeviceGetVIDPID(device, out vid, out pid);
        }

        public int RefreshDevicesCount()
        {
            return ArtemisHscNative.ArtemisRefreshDevices();
        }
        #endregion

        #region Camera specific options
        public bool HasCameraSpecificOption(IntPtr handle, ushort id)
        {
            return ArtemisHscNative.ArtemisHasCameraSpecificOption(handle, id);
        }

        public ArtemisError CameraSpecificOptionGetData(IntPtr handle, ushort id, int dataLength, out IArray<byte> outData)
        {
            byte[] bytes = new byte[Math.Max(0, dataLength)];
            int actualLength;
            ArtemisError error = (ArtemisError)ArtemisHscNative.ArtemisCameraSpecificOptionGetData(handle, id, bytes, bytes.Length, out actualLength);
            outData = new RawArray<byte>(bytes, error == ArtemisError.OK ? Math.Min(actualLength, bytes.Length) : 0);
            return error;
        }

        public ArtemisError CameraSpecificOptionSetData(IntPtr handle, ushort id, IArray<byte> data)
        {
            byte[] bytes = ToArray(data);
            return (ArtemisError)ArtemisHscNative.ArtemisCameraSpecificOptionSetData(handle, id, bytes, bytes.Length);
        }
        #endregion

        #region Column repair
        public IArray<int> GetColumnRepairColumns(IntPtr handle)
        {
            int[] columns = new int[MaxColumnRepairColumns];
            int count;
            if (ArtemisHscNative.ArtemisGetColumnRepairColumns(handle, columns, columns.Length, out count) != OK)
                count = 0;
            return new RawArray<int>(columns, Math.Max(0, Math.Min(count, columns.Length)));
        }

        public bool SetColumnRepairColumns(IntPtr handle, IArray<int> columns)
        {
            int[] values = new int[columns.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = columns[i];
            return ArtemisHscNative.ArtemisSetColumnRepairColumns(handle, values.Length, values) == OK;
        }

        public bool ClearColumnRepairColumns(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisClearColumnRepairColumns(handle) == OK;
        }
        #endregion

        #region EEPROM
        public bool CanInteractWithEEPROM(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisCanInteractWithEEPROM(handle);
        }

        public ArtemisError WriteToEEPROM(IntPtr handle, int address, IArray<byte> data)
        {
            byte[] bytes = ToArray(data);
            return (ArtemisError)ArtemisHscNative.ArtemisWriteToEEPROM(handle, address, bytes.Length, bytes);
        }

        public ArtemisError ReadFromEEPROM(IntPtr handle, int address, int length, out IArray<byte> data)
        {
            byte[] bytes = new byte[Math.Max(0, length)];
            ArtemisError error = (ArtemisError)ArtemisHscNative.ArtemisReadFromEEPROM(handle, address, bytes.Length, bytes);
            data = new RawArray<byte>(bytes, error == ArtemisError.OK ? bytes.Length : 0);
            return error;
        }
        #endregion

        #region Exposure
        public bool StartExposure(IntPtr handle, float seconds)
        {
            return ArtemisHscNative.ArtemisStartExposure(handle, seconds) == OK;
        }

        public bool StartExposureMS(IntPtr handle, int ms)
        {
            return ArtemisHscNative.ArtemisStartExposureMS(handle, ms) == OK;
        }

        public bool AbortExposure(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisAbortExposure(handle) == OK;
        }

        public bool StopExposure(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisStopExposure(handle) == OK;
        }

        public bool ImageReady(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisImageReadyNET(handle);
        }

        public bool ImageFailed(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisImageFailed(handle);
        }

        public ArtemisCameraState CameraState(IntPtr handle)
        {
            return (ArtemisCameraState)ArtemisHscNative.ArtemisCameraState(handle);
        }

        public int DownloadPercent(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisDownloadPercent(handle);
        }

        /// <summary>
        /// x and y are where the frame starts on the sensor; width and height are the size of
        /// the image in the buffer (binned pixels).
        /// </summary>
        public bool GetImageData(IntPtr handle, out int x, out int y, out int width, out int height, out int binx, out int biny)
        {
            return ArtemisHscNative.ArtemisGetImageData(handle, out x, out y, out width, out height, out binx, out biny) == OK;
        }

        public IntPtr ImageBuffer(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisImageBuffer(handle);
        }

        /// <summary>
        /// Copies the image (width * height pixels) into pixels, which holds nPixel values.
        /// </summary>
        public unsafe bool GetImageBuffer(IntPtr handle, ushort* pixels, int nPixel)
        {
            int x, y, width, height, binx, biny;
            if (!GetImageData(handle, out x, out y, out width, out height, out binx, out biny))
                return false;
            IntPtr buffer = ImageBuffer(handle);
            long count = (long)width * height;
            if (buffer == IntPtr.Zero || pixels == null || count > nPixel)
                return false;
            System.Buffer.MemoryCopy((void*)buffer, pixels, (long)nPixel * sizeof(ushort), count * sizeof(ushort));
            return true;
        }
        #endregion

        #region Fast mode
        public bool HasFastMode(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisHasFastMode(handle);
        }

        public bool StartFastExposure(IntPtr handle, int ms)
        {
            return ArtemisHscNative.ArtemisStartFastExposure(handle, ms) == OK;
        }

        public bool SetFastCallback(IntPtr handle, ArtemisSetFastCallback func)
        {
            fastCallback = func;
            return ArtemisHscNative.ArtemisSetFastCallback(handle, func) == OK;
        }

        public bool SetFastCallbackEx(IntPtr handle, ArtemisSetFastCallbackEx func)
        {
            fastCallbackEx = func;
            return ArtemisHscNative.ArtemisSetFastCallbackEx(handle, func) == OK;
        }
        #endregion

        #region Frame
        public bool Bin(IntPtr handle, int x, int y)
        {
            return ArtemisHscNative.ArtemisBin(handle, x, y) == OK;
        }

        public bool GetBin(IntPtr handle, out int x, out int y)
        {
            return ArtemisHscNative.ArtemisGetBin(handle, out x, out y) == OK;
        }

        public bool GetMaxBin(IntPtr handle, out int x, out int y)
        {
            return ArtemisHscNative.ArtemisGetMaxBin(handle, out x, out y) == OK;
        }

        public bool GetSubframe(IntPtr handle, out int x, out int y, out int w, out int h)
        {
            return ArtemisHscNative.ArtemisGetSubframe(handle, out x, out y, out w, out h) == OK;
        }

        public bool Subframe(IntPtr handle, int x, int y, int w, int h)
        {
            return ArtemisHscNative.ArtemisSubframe(handle, x, y, w, h) == OK;
        }

        public bool SubframePos(IntPtr handle, int x, int y)
        {
            return ArtemisHscNative.ArtemisSubframePos(handle, x, y) == OK;
        }

        public bool SubframeSize(IntPtr handle, int w, int h)
        {
            return ArtemisHscNative.ArtemisSubframeSize(handle, w, h) == OK;
        }

        public bool SetSubSample(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisSetSubSample(handle, isOn) == OK;
        }

        public bool GetDarkMode(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisGetDarkMode(handle);
        }

        public bool AutoAdjustBlackLevel(IntPtr handle, bool isOn)
        {
            return ArtemisHscNative.ArtemisAutoAdjustBlackLevel(handle, isOn) == OK;
        }
        #endregion

        #region Filter wheel
        public bool FilterWheelInfo(IntPtr handle, out int nFilter, out int moving, out int currentPosition, out int targetPosition)
        {
            return ArtemisHscNative.ArtemisFilterWheelInfo(handle, out nFilter, out moving, out currentPosition, out targetPosition) == OK;
        }

        public bool FilterWheelMove(IntPtr handle, int targetPos)
        {
            return ArtemisHscNative.ArtemisFilterWheelMove(handle, targetPos) == OK;
        }

        public bool FilterWheelGetAcceleration(IntPtr handle, out uint acceleration)
        {
            return ArtemisHscNative.ArtemisFilterWheelGetAcceleration(handle, out acceleration) == OK;
        }

        public bool FilterWheelGetAccelerationCount(IntPtr handle, out ushort accelerationCount)
        {
            return ArtemisHscNative.ArtemisFilterWheelGetAccelerationCount(handle, out accelerationCount) == OK;
        }

        public bool FilterWheelGetSpeed(IntPtr handle, out uint speed)
        {
            return ArtemisHscNative.ArtemisFilterWheelGetSpeed(handle, out speed) == OK;
        }

        public bool FilterWheelSetAcceleration(IntPtr handle, uint acceleration)
        {
            return ArtemisHscNative.ArtemisFilterWheelSetAcceleration(handle, acceleration) == OK;
        }

        public bool FilterWheelSetAccelerationCount(IntPtr handle, ushort accelerationCount)
        {
            return ArtemisHscNative.ArtemisFilterWheelSetAccelerationCount(handle, accelerationCount) == OK;
        }

        public bool FilterWheelSetSpeed(IntPtr handle, uint speed)
        {
            return ArtemisHscNative.ArtemisFilterWheelSetSpeed(handle, speed) == OK;
        }
        #endregion

        #region External filter wheel
        public bool EFWIsPresent(int i)
        {
            return ArtemisHscNative.ArtemisEFWIsPresent(i);
        }

        public IntPtr EFWConnect(int i)
        {
            return ArtemisHscNative.ArtemisEFWConnect(i);
        }

        public bool EFWDisconnect(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisEFWDisconnect(handle) == OK;
        }

        public bool EFWGetDetails(IntPtr handle, out ArtemisExternalFilterWheelType type, out string serialNumber)
        {
            int nativeType;
            StringBuilder text = new StringBuilder(TextLength);
            bool ok = ArtemisHscNative.ArtemisEFWGetDetails(handle, out nativeType, text) == OK;
            type = ok ? (ArtemisExternalFilterWheelType)nativeType : ArtemisExternalFilterWheelType.None;
            serialNumber = ok ? text.ToString() : string.Empty;
            return ok;
        }

        public int EFWNmrPosition(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisEFWNmrPosition(handle);
        }

        public bool EFWSetPosition(IntPtr handle, int iPosition)
        {
            return ArtemisHscNative.ArtemisEFWSetPosition(handle, iPosition) == OK;
        }

        public bool EFWGetPosition(IntPtr handle, out int iPosition, out bool isMoving)
        {
            int moving;
            bool ok = ArtemisHscNative.ArtemisEFWGetPosition(handle, out iPosition, out moving) == OK;
            isMoving = moving != 0;
            return ok;
        }
        #endregion

        #region Firmware
        public bool CanUploadFirmware(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisCanUploadFirmware(handle);
        }

        public ArtemisError UploadFirmware(IntPtr handle, string fileName)
        {
            return (ArtemisError)ArtemisHscNative.ArtemisUploadFirmware(handle, fileName);
        }

        public bool UploadFirmware(IntPtr handle, string fileName, out ArtemisError error)
        {
            error = UploadFirmware(handle, fileName);
            return error == ArtemisError.OK;
        }

        /// <summary>
        /// The SDK uploads firmware from a file only.
        /// </summary>
        public bool UploadFirmware(IntPtr handle, byte[] data, out ArtemisError error)
        {
            error = ArtemisError.NotImplemented;
            return false;
        }
        #endregion

        #region Gain
        public bool GetGain(IntPtr handle, bool isPreview, out int gain, out int offset)
        {
            return ArtemisHscNative.ArtemisGetGain(handle, isPreview, out gain, out offset) == OK;
        }

        public bool HasGain(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisHasGain(handle);
        }

        public bool SetGain(IntPtr handle, bool isPreview, int gain, int offset)
        {
            return ArtemisHscNative.ArtemisSetGain(handle, isPreview, gain, offset) == OK;
        }
        #endregion

        #region Guide port
        public int GuidePort(IntPtr handle, int nibble)
        {
            return ArtemisHscNative.ArtemisGuidePort(handle, nibble);
        }

        public int Guide(IntPtr handle, int axis)
        {
            return ArtemisHscNative.ArtemisGuide(handle, axis);
        }
        #endregion

        #region Overlapped exposure and precharge
        public bool HasOverlappedExposure(IntPtr handle, out bool hasShort)
        {
            int isShort;
            bool has = ArtemisHscNative.ArtemisHasOverlappedExposure(handle, out isShort);
            hasShort = isShort != 0;
            return has;
        }

        public bool SetOverlappedNone(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisSetOverlappedNone(handle) == OK;
        }

        public bool SetOverlappedMS(IntPtr handle, float ms)
        {
            return ArtemisHscNative.ArtemisSetOverlappedMS(handle, ms) == OK;
        }

        public bool SetOverlappedLines(IntPtr handle, int lines)
        {
            return ArtemisHscNative.ArtemisSetOverlappedLines(handle, lines) == OK;
        }

        public double GetOverlappedGap(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisGetOverlappedGap(handle);
        }

        public bool HasPrechargeMonitor(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisHasPrechargeMonitor(handle);
        }

        public bool GetPrecharge(IntPtr handle, out int voltage)
        {
            return ArtemisHscNative.ArtemisGetPrecharge(handle, out voltage) == OK;
        }
        #endregion

        #region Shutter
        public bool CanControlShutter(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisCanControlShutter(handle);
        }

        public bool OpenShutter(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisOpenShutter(handle) == OK;
        }

        public bool CloseShutter(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisCloseShutter(handle) == OK;
        }

        public bool CanSetShutterSpeed(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisCanSetShutterSpeed(handle);
        }

        public int GetShutterSpeed(IntPtr handle)
        {
            int speed;
            return ArtemisHscNative.ArtemisGetShutterSpeed(handle, out speed) == OK ? speed : 0;
        }

        public bool SetShutterSpeed(IntPtr handle, int speed)
        {
            return ArtemisHscNative.ArtemisSetShutterSpeed(handle, speed) == OK;
        }
        #endregion

        #region Temperature
        /// <summary>
        /// Temperature in degrees C of sensor iSensor, counted from 0.
        /// </summary>
        public bool GetTemperatureSensorInfo(IntPtr handle, int iSensor, out double temperature)
        {
            int hundredths;
            bool ok = ArtemisHscNative.ArtemisTemperatureSensorInfo(handle, iSensor + 1, out hundredths) == OK;
            temperature = ok ? hundredths * 0.01 : 0;
            return ok;
        }

        public bool GetNmrTemperatureSensors(IntPtr handle, out int nSensor)
        {
            bool ok = ArtemisHscNative.ArtemisTemperatureSensorInfo(handle, 0, out nSensor) == OK;
            if (!ok)
                nSensor = 0;
            return ok;
        }

        /// <summary>
        /// Cools to setPoint degrees C.
        /// </summary>
        public bool SetCooling(IntPtr handle, double setPoint)
        {
            return ArtemisHscNative.ArtemisSetCooling(handle, (int)Math.Round(100 * setPoint)) == OK;
        }

        public bool SetFastCooling(IntPtr handle, double setPoint)
        {
            return ArtemisHscNative.ArtemisSetFastCooling(handle, (int)Math.Round(100 * setPoint)) == OK;
        }

        public bool SetCoolingPower(IntPtr handle, int setPower)
        {
            return ArtemisHscNative.ArtemisSetCoolingPower(handle, setPower) == OK;
        }

        public bool GetPID_P(IntPtr handle, out float prop)
        {
            return ArtemisHscNative.ArtemisGetPID_P(handle, out prop) == OK;
        }

        public bool GetPID_I(IntPtr handle, out float integral)
        {
            return ArtemisHscNative.ArtemisGetPID_I(handle, out integral) == OK;
        }

        public bool GetPID_D(IntPtr handle, out float diff)
        {
            return ArtemisHscNative.ArtemisGetPID_D(handle, out diff) == OK;
        }

        public bool SetPID_P(IntPtr handle, float proportional)
        {
            return ArtemisHscNative.ArtemisSetPID_P(handle, proportional) == OK;
        }

        public bool SetPID_I(IntPtr handle, float integral)
        {
            return ArtemisHscNative.ArtemisSetPID_I(handle, integral) == OK;
        }

        public bool SetPID_D(IntPtr handle, float differential)
        {
            return ArtemisHscNative.ArtemisSetPID_D(handle, differential) == OK;
        }

        /// <summary>
        /// flags are ArtemisCoolerFlags; level runs from minLevel to maxLevel; setPoint is in 1/100 degree C.
        /// </summary>
        public ArtemisError CoolingInfo(IntPtr handle, out int flags, out int level, out int minLevel, out int maxLevel, out int setPoint)
        {
            return (ArtemisError)ArtemisHscNative.ArtemisCoolingInfo(handle, out flags, out level, out minLevel, out maxLevel, out setPoint);
        }

        public bool CoolerWarmUp(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisCoolerWarmUp(handle) == OK;
        }

        public bool GetWindowHeaterPower(IntPtr handle, out int windowHeaterPower)
        {
            return ArtemisHscNative.ArtemisGetWindowHeaterPower(handle, out windowHeaterPower) == OK;
        }

        public bool SetWindowHeaterPower(IntPtr handle, int windowHeaterPower)
        {
            return ArtemisHscNative.ArtemisSetWindowHeaterPower(handle, windowHeaterPower) == OK;
        }
        #endregion

        #region Voltage
        public bool HasVoltageMonitor(IntPtr handle)
        {
            return ArtemisHscNative.ArtemisHasVoltageMonitor(handle);
        }

        public bool GetVoltage(IntPtr handle, out float voltage)
        {
            return ArtemisHscNative.ArtemisGetVoltage(handle, out voltage) == OK;
        }
        #endregion

        private static byte[] ToArray(IArray<byte> data)
        {
            byte[] bytes = new byte[data == null ? 0 : data.Count];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = data[i];
            return bytes;
        }
    }
}
