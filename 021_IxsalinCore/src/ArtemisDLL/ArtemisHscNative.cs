using System;
using System.Runtime.InteropServices;
using System.Text;
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    /// <summary>
    /// The exports of the camera SDK's native ArtemisHsc.dll that ArtemisDLLWrapper calls.
    /// Functions on a camera handle return 0 (ArtemisError.OK) on success; the Has/Can/Device
    /// queries return a one-byte bool. Text comes back in a caller's buffer of at least 40 chars.
    /// </summary>
    internal static class ArtemisHscNative
    {
        private const string DLL = "ArtemisHsc.dll";

        /// <summary>
        /// The SDK's properties structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct Properties
        {
            public int Protocol;
            public int nPixelsX;
            public int nPixelsY;
            public float PixelMicronsX;
            public float PixelMicronsY;
            public int ccdflags;
            public int cameraflags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string Description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string Manufacturer;
        }

        #region Versions and devices
        [DllImport(DLL)] internal static extern int ArtemisAPIVersion();
        [DllImport(DLL)] internal static extern int ArtemisDLLVersion();
        [DllImport(DLL)] internal static extern int ArtemisRefreshDevices();
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDeviceName(int device, StringBuilder name);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDeviceSerial(int device, StringBuilder serial);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDeviceIsCamera(int device);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDeviceHasFilterWheel(int device);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDevicePresent(int device);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDeviceGetVIDPID(int device, out int vid, out int pid);
        [DllImport(DLL)] internal static extern void ArtemisSetAllowBlankCameras([MarshalAs(UnmanagedType.I1)] bool allow);
        #endregion

        #region Connection
        [DllImport(DLL)] internal static extern IntPtr ArtemisConnect(int device);
        [DllImport(DLL)] internal static extern IntPtr ArtemisQuickConnect(int device);
        [DllImport(DLL)] internal static extern int ArtemisConnectionState(IntPtr handle);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisIsConnected(IntPtr handle);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDisconnect(IntPtr handle);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisDisconnectAll();
        [DllImport(DLL)] internal static extern int ArtemisReconnect(IntPtr handle);
        #endregion

        #region Camera details
        [DllImport(DLL)] internal static extern int ArtemisAmplifier(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        [DllImport(DLL)] internal static extern int ArtemisSetAmplifierSwitched(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        [DllImport(DLL)] internal static extern int ArtemisCameraSerial(IntPtr handle, out int flags, out int serial);
        [DllImport(DLL)] internal static extern int ArtemisCameraSerialEx(IntPtr handle, StringBuilder serial);
        [DllImport(DLL)] internal static extern int ArtemisProperties(IntPtr handle, out Properties properties);
        [DllImport(DLL)] internal static extern int ArtemisColourProperties(IntPtr handle, out ArtemisColourType colourType, out int normalOffsetX, out int normalOffsetY, out int previewOffsetX, out int previewOffsetY);
        [DllImport(DLL)] internal static extern int ArtemisCameraFamily(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisSensorName(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisHighPriority(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        #endregion

        #region Camera specific options, column repair, EEPROM
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisHasCameraSpecificOption(IntPtr handle, ushort id);
        [DllImport(DLL)] internal static extern int ArtemisCameraSpecificOptionGetData(IntPtr handle, ushort id, [Out] byte[] data, int dataLength, out int actualLength);
        [DllImport(DLL)] internal static extern int ArtemisCameraSpecificOptionSetData(IntPtr handle, ushort id, byte[] data, int dataLength);

        [DllImport(DLL)] internal static extern int ArtemisGetColumnRepairColumns(IntPtr handle, [Out] int[] columns, int maxColumns, out int nColumns);
        [DllImport(DLL)] internal static extern int ArtemisSetColumnRepairColumns(IntPtr handle, int nColumns, int[] columns);
        [DllImport(DLL)] internal static extern int ArtemisClearColumnRepairColumns(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisSetColumnRepairFixColumns(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool fix);
        [DllImport(DLL)] internal static extern int ArtemisGetColumnRepairFixColumns(IntPtr handle, out int fix);
        [DllImport(DLL)] internal static extern int ArtemisGetColumnRepairCanFixColumns(IntPtr handle, out int canFix);

        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisCanInteractWithEEPROM(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisWriteToEEPROM(IntPtr handle, int address, int length, byte[] data);
        [DllImport(DLL)] internal static extern int ArtemisReadFromEEPROM(IntPtr handle, int address, int length, [Out] byte[] data);
        [DllImport(DLL)] internal static extern int ArtemisInfinityReadEEP(IntPtr handle, [Out] byte[] data, int length);
        [DllImport(DLL)] internal static extern int ArtemisInfinityWriteEEP(IntPtr handle, byte[] data, int length);
        #endregion

        #region Exposure
        [DllImport(DLL)] internal static extern int ArtemisStartExposure(IntPtr handle, float seconds);
        [DllImport(DLL)] internal static extern int ArtemisStartExposureMS(IntPtr handle, int ms);
        [DllImport(DLL)] internal static extern int ArtemisAbortExposure(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisStopExposure(IntPtr handle);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisImageReadyNET(IntPtr handle);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisImageFailed(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisCameraState(IntPtr handle);
        [DllImport(DLL)] internal static extern float ArtemisExposureTimeRemaining(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisDownloadPercent(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisGetImageData(IntPtr handle, out int x, out int y, out int width, out int height, out int binx, out int biny);
        [DllImport(DLL)] internal static extern IntPtr ArtemisImageBuffer(IntPtr handle);
        [DllImport(DLL)] internal static extern float ArtemisLastExposureDuration(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisLastStartTime(IntPtr handle, StringBuilder time);
        [DllImport(DLL)] internal static extern int ArtemisTriggeredExposure(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        [DllImport(DLL)] internal static extern int ArtemisPrechargeMode(IntPtr handle, int mode);
        [DllImport(DLL)] internal static extern int ArtemisGetProcessing(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisSetProcessing(IntPtr handle, int processing);
        #endregion

        #region Fast mode
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisHasFastMode(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisStartFastExposure(IntPtr handle, int ms);
        [DllImport(DLL)] internal static extern int ArtemisSetFastCallback(IntPtr handle, ArtemisSetFastCallback callback);
        [DllImport(DLL)] internal static extern int ArtemisSetFastCallbackEx(IntPtr handle, ArtemisSetFastCallbackEx callback);
        #endregion

        #region Frame
        [DllImport(DLL)] internal static extern int ArtemisBin(IntPtr handle, int x, int y);
        [DllImport(DLL)] internal static extern int ArtemisGetBin(IntPtr handle, out int x, out int y);
        [DllImport(DLL)] internal static extern int ArtemisGetMaxBin(IntPtr handle, out int x, out int y);
        [DllImport(DLL)] internal static extern int ArtemisGetSubframe(IntPtr handle, out int x, out int y, out int w, out int h);
        [DllImport(DLL)] internal static extern int ArtemisSubframe(IntPtr handle, int x, int y, int w, int h);
        [DllImport(DLL)] internal static extern int ArtemisSubframePos(IntPtr handle, int x, int y);
        [DllImport(DLL)] internal static extern int ArtemisSubframeSize(IntPtr handle, int w, int h);
        [DllImport(DLL)] internal static extern int ArtemisSetSubSample(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        [DllImport(DLL)] internal static extern int ArtemisSetPreview(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisGetDarkMode(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisSetDarkMode(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        [DllImport(DLL)] internal static extern int ArtemisAutoAdjustBlackLevel(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isOn);
        #endregion

        #region Filter wheels
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelInfo(IntPtr handle, out int nFilter, out int moving, out int currentPosition, out int targetPosition);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelMove(IntPtr handle, int targetPosition);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelGetAcceleration(IntPtr handle, out uint acceleration);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelGetAccelerationCount(IntPtr handle, out ushort accelerationCount);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelGetSpeed(IntPtr handle, out uint speed);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelSetAcceleration(IntPtr handle, uint acceleration);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelSetAccelerationCount(IntPtr handle, ushort accelerationCount);
        [DllImport(DLL)] internal static extern int ArtemisFilterWheelSetSpeed(IntPtr handle, uint speed);

        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisEFWIsPresent(int device);
        [DllImport(DLL)] internal static extern IntPtr ArtemisEFWConnect(int device);
        [DllImport(DLL)] internal static extern int ArtemisEFWDisconnect(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisEFWGetDetails(IntPtr handle, out int type, StringBuilder serialNumber);
        [DllImport(DLL)] internal static extern int ArtemisEFWNmrPosition(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisEFWSetPosition(IntPtr handle, int position);
        [DllImport(DLL)] internal static extern int ArtemisEFWGetPosition(IntPtr handle, out int position, out int isMoving);
        #endregion

        #region Firmware, gain, guiding
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisCanUploadFirmware(IntPtr handle);
        [DllImport(DLL, CharSet = CharSet.Ansi)] internal static extern int ArtemisUploadFirmware(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)] string fileName);

        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisHasGain(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisGetGain(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isPreview, out int gain, out int offset);
        [DllImport(DLL)] internal static extern int ArtemisSetGain(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool isPreview, int gain, int offset);

        [DllImport(DLL)] internal static extern int ArtemisGuidePort(IntPtr handle, int nibble);
        [DllImport(DLL)] internal static extern int ArtemisGuide(IntPtr handle, int axis);
        [DllImport(DLL)] internal static extern int ArtemisPulseGuide(IntPtr handle, int axis, int ms);
        [DllImport(DLL)] internal static extern int ArtemisStopGuiding(IntPtr handle);
        #endregion

        #region Overlapped exposure, precharge, shutter, voltage
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisHasOverlappedExposure(IntPtr handle, out int hasShort);
        [DllImport(DLL)] internal static extern int ArtemisSetOverlappedNone(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisSetOverlappedMS(IntPtr handle, float ms);
        [DllImport(DLL)] internal static extern int ArtemisSetOverlappedLines(IntPtr handle, int lines);
        [DllImport(DLL)] internal static extern double ArtemisGetOverlappedGap(IntPtr handle);

        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisHasPrechargeMonitor(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisGetPrecharge(IntPtr handle, out int voltage);

        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisCanControlShutter(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisOpenShutter(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisCloseShutter(IntPtr handle);
        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisCanSetShutterSpeed(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisGetShutterSpeed(IntPtr handle, out int speed);
        [DllImport(DLL)] internal static extern int ArtemisSetShutterSpeed(IntPtr handle, int speed);

        [DllImport(DLL)] [return: MarshalAs(UnmanagedType.I1)] internal static extern bool ArtemisHasVoltageMonitor(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisGetVoltage(IntPtr handle, out float voltage);
        #endregion

        #region Temperature and cooling (temperatures in 1/100 degree C)
        /// <summary>
        /// Sensor 0 gives the number of sensors; sensors 1..n give their temperatures.
        /// </summary>
        [DllImport(DLL)] internal static extern int ArtemisTemperatureSensorInfo(IntPtr handle, int sensor, out int temperature);
        [DllImport(DLL)] internal static extern int ArtemisSetCooling(IntPtr handle, int setPoint);
        [DllImport(DLL)] internal static extern int ArtemisSetFastCooling(IntPtr handle, int setPoint);
        [DllImport(DLL)] internal static extern int ArtemisSetCoolingPower(IntPtr handle, int power);
        [DllImport(DLL)] internal static extern int ArtemisCoolingInfo(IntPtr handle, out int flags, out int level, out int minLevel, out int maxLevel, out int setPoint);
        [DllImport(DLL)] internal static extern int ArtemisCoolerWarmUp(IntPtr handle);
        [DllImport(DLL)] internal static extern int ArtemisGetPID_P(IntPtr handle, out float value);
        [DllImport(DLL)] internal static extern int ArtemisGetPID_I(IntPtr handle, out float value);
        [DllImport(DLL)] internal static extern int ArtemisGetPID_D(IntPtr handle, out float value);
        [DllImport(DLL)] internal static extern int ArtemisSetPID_P(IntPtr handle, float value);
        [DllImport(DLL)] internal static extern int ArtemisSetPID_I(IntPtr handle, float value);
        [DllImport(DLL)] internal static extern int ArtemisSetPID_D(IntPtr handle, float value);
        [DllImport(DLL)] internal static extern int ArtemisGetWindowHeaterPower(IntPtr handle, out int power);
        [DllImport(DLL)] internal static extern int ArtemisSetWindowHeaterPower(IntPtr handle, int power);
        #endregion
    }
}
