/*
 * Integer identifiers for messages about the camera class. ArtemisClassID names the class, and
 * every other constant is a method ID, grouped by hundreds into areas: version (1xx), connection
 * (2xx), device details (3xx), exposure and image (4xx), cooling (5xx), frame and readout modes
 * (12xx), firmware and shutter (20xx), EEPROM (41xx), camera-specific options (43xx) and gain
 * (44xx). All are Int32, the same type as the ClassID and MethodID of a message header and the IDs
 * of the message processors. No two method IDs repeat. Because they are const, their values are
 * copied into each assembly that reads them at compile time, so changing one needs those
 * assemblies rebuilt.
 */
namespace Ixsalin.Core
{
    public static class ArtemisDLLMessageID
    {
        /// <summary>
        /// The class ID is 1, which sits apart from the method IDs; those start at 101.
        /// </summary>
        public const int ArtemisClassID = 1;

        public const int APIVersion = 101;

        public const int Connect = 201;
        public const int IsConnected = 202;
        public const int Disconnect = 203;
        public const int DisconnectAll = 204;
        public const int QuickConnect = 205;
        public const int ConnectionState = 206;
        public const int FinishConnectToCamera = 207;
        /// <summary>
        /// 208 and 209 are unused between FinishConnectToCamera and ConnectionChanged; the EFW
        /// entries continue the 21x run.
        /// </summary>
        public const int ConnectionChanged = 210;
        public const int SendCameraDetails = 211;
        public const int DevicesRefreshed = 212;
        public const int EFWDevicesRefreshed = 213;
        public const int EFWConnectionChanged = 214;

        public const int CameraSerial = 301;
        public const int ColourProperties = 302;
        public const int Properties = 303;
        public const int DeviceName = 304;
        public const int DeviceSerial = 305;
        public const int DeviceIsCamera = 306;
        public const int DevicePresent = 307;
        public const int DeviceInUse = 308;
        public const int DeviceGetVIDPID = 309;

        public const int StartExposure = 401;
        public const int StartExposureMS = 402;
        public const int AbortExposure = 403;
        public const int StopExposure = 404;
        public const int GetImageData = 410;
        public const int ImageBuffer = 411;
        public const int GetImageArray = 412;
        public const int GetImageBufferFile = 413;
        public const int ExposureReadyCallback = 417;
        public const int ImageIsReady = 420;
        public const int ImageNotReady = 421;
        public const int CameraStateUpdated = 422;
        public const int DownloadPercentChanged = 423;
        public const int ExposureStartTimeInfoChanged = 424;

        /// <summary>
        /// 425 continues the 42x run of image and exposure notices straight after
        /// ExposureStartTimeInfoChanged.
        /// </summary>
        public const int ImageData = 425;

        /// <summary>
        /// The cooling block is not in numeric order: SetFastCooling is listed first but numbered
        /// 512, after the 510 and 511 update IDs. 501 and 507 to 509 are unused.
        /// </summary>
        public const int SetCooling = 502;
        public const int SetFastCooling = 512;
        public const int SetCoolingPower = 503;
        public const int CoolerWarmUp = 504;
        public const int GetWindowHeaterPower = 505;
        public const int SetWindowHeaterPower = 506;

        public const int TemperatureSensorInfoUpdated = 510;
        public const int TemperatureCoolingInfoUpdated = 511;

        public const int Bin = 1201;
        public const int GetBin = 1202;
        public const int GetMaxBin = 1203;
        public const int GetSubframe = 1204;
        public const int Subframe = 1205;
        public const int SubframePos = 1206;
        public const int SubframeSize = 1207;
        public const int SetSubSample = 1208;
        public const int ContinuousExposingModeSupported = 1209;
        public const int GetContinuousExposingMode = 1210;
        public const int SetContinuousExposingMode = 1211;
        /// <summary>
        /// 1212 and 1213 are skipped between the continuous-exposing IDs and SetPreview.
        /// </summary>
        public const int SetPreview = 1214;
        public const int AutoAdjustBlackLevel = 1215;
        public const int PrechargeMode = 1216;
        public const int EightBitMode = 1217;
        public const int StartOverlappedExposure = 1218;
        public const int OverlappedExposureValid = 1219;
        public const int SetOverlappedExposureTime = 1220;
        public const int TriggeredExposure = 1221;
        public const int GetProcessing = 1222;
        public const int SetProcessing = 1223;
        public const int SetDarkMode = 1230;
        public const int DarkModeChanged = 1231;

        public const int ClearVRegs = 1301;

        public const int SetIsLocalConnection = 1401;

        public const int HighPriority = 1501;
        public const int Peek = 1502;
        public const int Poke = 1503;
        public const int GetDescription = 1504;

        public const int CanUploadFirmware = 2030;
        public const int UploadFirmware = 2031;

        public const int CanControlShutter = 2040;
        public const int OpenShutter = 2041;
        public const int CloseShutter = 2042;
        public const int CanSetShutterSpeed = 2043;
        public const int GetShutterSpeed = 2044;
        public const int SetShutterSpeed = 2045;

        public const int CanInteractWithEEPROM = 4100;
        public const int WriteToEEPROM = 4101;
        public const int ReadFromEEPROM = 4102;

        public const int HasCameraSpecificOption = 4300;
        public const int CameraSpecificOptionGetData = 4301;
        public const int CameraSpecificOptionSetData = 4302;

        public const int GetGain = 4400;
        public const int HasGain = 4401;
        public const int SetGain = 4402;
    }
}
