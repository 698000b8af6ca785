/*
 * Contracts for driving cameras and filter wheels, either directly or through per-camera proxies.
 * IArtemisDLL works with handles: Connect, QuickConnect and EFWConnect return IntPtr handles. The
 * device methods take an Int32 device index instead, so they can be called before any handle
 * exists, and most calls report success as Boolean. IArtemisDLLCameraProxy binds one Handle, drops
 * the handle argument and mostly returns ArtemisError. Its temperature, EEPROM and camera-specific
 * option calls live on sub-proxies reached through its properties. The remaining interfaces
 * describe an image buffer, a caller that exchanges messages, and a generic result with error
 * text.
 */
using System;
using System.Linq;
using ArtemisDLL.NET;
using Ixsalin.Core;

namespace Ixsalin.Core
{
    /// <summary>
    /// Extends IShutdown, so an implementation is also shut down through that contract. Service
    /// connection and the version numbers are ISmartHandler values, not plain properties.
    /// </summary>
    public interface IArtemisDLL : IShutdown
    {
        ISmartHandler<Boolean> IsConnectedToService { get; }
        ISmartHandler<Int32> APIVersion { get; }
        ISmartHandler<Int32> DLLVersion { get; }

        #region Camera API Connection Methods
        /// <summary>
        /// Both connect methods take a device index, the same kind of Int32 the device methods use,
        /// and return the handle that every camera method below expects.
        /// </summary>
        IntPtr Connect(Int32 device);
        IntPtr QuickConnect(Int32 device);
        ArtemisCameraConnectionState ConnectionState(IntPtr handle);
        Boolean IsConnected(IntPtr handle);
        Boolean Disconnect(IntPtr handle);
        Boolean DisconnectAll();
        #endregion

        #region Camera API Camera Controll and Details
        Boolean Amplifier(IntPtr handle, Boolean isOn);
        Boolean SetAmplifierSwitched(IntPtr handle, Boolean isOn);
        /// <summary>
        /// There are two serial forms: CameraSerial gives flags and a numeric serial, and
        /// CameraSerialEx gives a string.
        /// </summary>
        Boolean CameraSerial(IntPtr handle, out Int32 flags, out Int32 serial);
        Boolean CameraSerialEx(IntPtr handle, out String serial);
        Boolean Properties(IntPtr handle, out ArtemisPropertiesWrapper properties);
        Boolean ColourProperties(IntPtr handle, out ArtemisColourType colourType, out Int32 normalOffsetX, out Int32 normalOffsetY, out Int32 previewOffsetX, out Int32 previewOffsetY);
        ArtemisCameraFamily CameraFamily(IntPtr handle);
        ArtemisSensorName SensorName(IntPtr handle);
        #endregion

        #region Camera API Device Methods
        /// <summary>
        /// Devices are identified by index here, so they can be queried before connecting;
        /// RefreshDevicesCount returns the count as Int32.
        /// </summary>
        Boolean DeviceName(Int32 device, out String name);
        Boolean DeviceSerial(Int32 device, out String serial);
        Boolean DeviceIsCamera(Int32 device);
        Boolean DeviceHasFilterWheel(Int32 device);
        Boolean DevicePresent(Int32 device);
        Boolean DeviceGetVIDPID(Int32 device, out Int32 vid, out Int32 pid);
        Int32 RefreshDevicesCount();
        #endregion

        #region Camera API Camera Specific Options Methods
        Boolean HasCameraSpecificOption(IntPtr handle, UInt16 id);
        /// <summary>
        /// Here the length comes before the out buffer. The proxy form puts the buffer first and
        /// adds actualLength, so forwarding between the two must reorder the arguments.
        /// </summary>
        ArtemisError CameraSpecificOptionGetData(IntPtr handle, UInt16 id, Int32 dataLength, out IArray<Byte> outData);
        ArtemisError CameraSpecificOptionSetData(IntPtr handle, UInt16 id, IArray<Byte> data);
        #endregion

        #region Camera API Column Repair Methods
        /// <summary>
        /// Column repair exchanges the columns as an IArray&lt;Int32&gt;. Setting, clearing and the
        /// fix switch are separate calls, and GetColumnRepairCanFixColumns reports whether fixing
        /// is available.
        /// </summary>
        IArray<Int32> GetColumnRepairColumns(IntPtr handle);
        Boolean SetColumnRepairColumns(IntPtr handle, IArray<Int32> columns);
        Boolean ClearColumnRepairColumns(IntPtr handle);
        Boolean SetColumnRepairFixColumns(IntPtr handle, Boolean fix);
        Boolean GetColumnRepairFixColumns(IntPtr handle);
        Boolean GetColumnRepairCanFixColumns(IntPtr handle);
        #endregion

        #region Camera API EEPROM Methods
        Boolean CanInteractWithEEPROM(IntPtr handle);
        /// <summary>
        /// Unlike the proxy form, these EEPROM calls take no password, and the write takes no
        /// length beyond the array itself.
        /// </summary>
        ArtemisError WriteToEEPROM(IntPtr handle, Int32 address, IArray<Byte> data);
        ArtemisError ReadFromEEPROM(IntPtr handle, Int32 address, Int32 length, out IArray<Byte> data);
        #endregion

        #region Camera API Exposure Methods
        /// <summary>
        /// There are two start forms: seconds as Single, or milliseconds as Int32. For example, 1.5
        /// s is StartExposure(h, 1.5f) or StartExposureMS(h, 1500).
        /// </summary>
        Boolean StartExposure(IntPtr handle, Single seconds);
        Boolean StartExposureMS(IntPtr handle, Int32 ms);
        Boolean AbortExposure(IntPtr handle);
        Boolean StopExposure(IntPtr handle);
        Boolean ImageReady(IntPtr handle);
        Boolean ImageFailed(IntPtr handle);
        /// <summary>
        /// Besides the states from Idle (0) to Finished (6), this can return Error (-1).
        /// </summary>
        ArtemisCameraState CameraState(IntPtr handle);
        Single ExposureTimeRemaining(IntPtr handle);
        Int32 DownloadPercent(IntPtr handle);
        Boolean GetImageData(IntPtr handle, out Int32 x, out Int32 y, out Int32 width, out Int32 height, out Int32 binx, out Int32 biny);
        IntPtr ImageBuffer(IntPtr handle);
        /// <summary>
        /// The UInt16* parameter means callers need an unsafe context and must pin a managed array
        /// with fixed for the length of the call. Pointer arithmetic on UInt16* moves two bytes per
        /// element.
        /// </summary>
        unsafe Boolean GetImageBuffer(IntPtr handle, UInt16* pixels, Int32 nPixel);
        Single LastExposureDuration(IntPtr handle);
        /// <summary>
        /// The start time comes back as a String, not a DateTime, so any parsing is left to
        /// callers.
        /// </summary>
        String LastStartTime(IntPtr handle);
        #endregion

        #region Camera API Fast Mode Methods
        Boolean HasFastMode(IntPtr handle);
        Boolean StartFastExposure(IntPtr handle, Int32 ms);
        /// <summary>
        /// If an implementation passes the delegate on to native code, the caller must keep it
        /// referenced while callbacks can arrive. The Ex form takes the cdecl delegate declared
        /// alongside the camera enums.
        /// </summary>
        Boolean SetFastCallback(IntPtr handle, ArtemisSetFastCallback func);
        Boolean SetFastCallbackEx(IntPtr handle, ArtemisSetFastCallbackEx func);
        #endregion

        #region Camera API Frame Methods
        /// <summary>
        /// Bin, Subframe and dark mode have getters. SubframePos, SubframeSize, SetSubSample,
        /// SetPreview and AutoAdjustBlackLevel are set-only here.
        /// </summary>
        Boolean Bin(IntPtr handle, Int32 x, Int32 y);
        Boolean GetBin(IntPtr handle, out Int32 x, out Int32 y);
        Boolean GetMaxBin(IntPtr handle, out Int32 x, out Int32 y);
        Boolean GetSubframe(IntPtr handle, out Int32 x, out Int32 y, out Int32 w, out Int32 h);
        Boolean Subframe(IntPtr handle, Int32 x, Int32 y, Int32 w, Int32 h);
        Boolean SubframePos(IntPtr handle, Int32 x, Int32 y);
        Boolean SubframeSize(IntPtr handle, Int32 w, Int32 h);
        Boolean SetSubSample(IntPtr handle, Boolean isOn);
        Boolean SetPreview(IntPtr handle, Boolean isOn);
        Boolean GetDarkMode(IntPtr handle);
        Boolean SetDarkMode(IntPtr handle, Boolean bEnable);
        Boolean AutoAdjustBlackLevel(IntPtr handle, Boolean isOn);
        #endregion

        #region Camera API Filter Wheel Methods
        /// <summary>
        /// Wheel motion comes back as an Int32 moving value, whereas EFWGetPosition for external
        /// wheels returns Boolean isMoving.
        /// </summary>
        Boolean FilterWheelInfo(IntPtr handle, out Int32 nFilter, out Int32 moving, out Int32 currentPosition, out Int32 targetPosition);
        Boolean FilterWheelMove(IntPtr handle, Int32 targetPos);
        Boolean FilterWheelGetAcceleration(IntPtr handle, out UInt32 acceleration);
        Boolean FilterWheelGetAccelerationCount(IntPtr handle, out UInt16 accelerationCount);
        Boolean FilterWheelGetSpeed(IntPtr handle, out UInt32 speed);
        Boolean FilterWheelSetAcceleration(IntPtr handle, UInt32 acceleration);
        Boolean FilterWheelSetAccelerationCount(IntPtr handle, UInt16 accelerationCount);
        Boolean FilterWheelSetSpeed(IntPtr handle, UInt32 speed);
        #endregion

        #region Camera API External Filter Wheel Methods
        /// <summary>
        /// External wheels follow their own index-then-handle pattern: EFWIsPresent and EFWConnect
        /// take an index, and the other calls take the handle that EFWConnect returned.
        /// </summary>
        Boolean EFWIsPresent(Int32 i);
        IntPtr EFWConnect(Int32 i);
        Boolean EFWDisconnect(IntPtr handle);
        Boolean EFWGetDetails(IntPtr handle, out ArtemisExternalFilterWheelType type, out String serialNumber);
        Int32 EFWNmrPosition(IntPtr handle);
        Boolean EFWSetPosition(IntPtr handle, Int32 iPosition);
        Boolean EFWGetPosition(IntPtr handle, out Int32 iPosition, out Boolean isMoving);
        #endregion

        #region Camera API Firmware Methods
        Boolean CanUploadFirmware(IntPtr handle);
        /// <summary>
        /// The arguments decide the overload. UploadFirmware(h, "fw.bin") picks the form that
        /// returns ArtemisError, adding out error picks the Boolean form, and a Byte[] picks the
        /// in-memory variant.
        /// </summary>
        Boolean UploadFirmware(IntPtr handle, String fileName, out ArtemisError error);
        Boolean UploadFirmware(IntPtr handle, Byte[] data, out ArtemisError error);
        ArtemisError UploadFirmware(IntPtr handle, String fileName);
        #endregion

        #region Camera API Gain Methods
        Boolean GetGain(IntPtr handle, Boolean isPreview, out Int32 gain, out Int32 offset);
        Boolean HasGain(IntPtr handle);
        Boolean SetGain(IntPtr handle, Boolean isPreview, Int32 gain, Int32 offset);
        #endregion

        #region Camera API Guide Port Methods
        /// <summary>
        /// The guide port calls return Int32, unlike most methods here, which return Boolean.
        /// </summary>
        Int32 GuidePort(IntPtr handle, Int32 nibble);
        Int32 Guide(IntPtr handle, Int32 axis);
        Int32 PulseGuide(IntPtr handle, Int32 axis, Int32 ms);
        Int32 StopGuiding(IntPtr handle);
        #endregion

        #region Camera API ICPS Methods
        /// <summary>
        /// Support comes through the return value and short overlap through hasShort; the gap is
        /// reported as a Double.
        /// </summary>
        Boolean HasOverlappedExposure(IntPtr handle, out Boolean hasShort);
        Boolean SetOverlappedNone(IntPtr handle);
        Boolean SetOverlappedMS(IntPtr handle, Single ms);
        Boolean SetOverlappedLines(IntPtr handle, Int32 lines);
        Double GetOverlappedGap(IntPtr handle);
        #endregion

        #region Camera API Precharge Methods
        Boolean HasPrechargeMonitor(IntPtr handle);
        Boolean GetPrecharge(IntPtr handle, out Int32 voltage);
        #endregion

        #region Camera API Shutter Methods
        Boolean CanControlShutter(IntPtr handle);
        Boolean OpenShutter(IntPtr handle);
        Boolean CloseShutter(IntPtr handle);
        Boolean CanSetShutterSpeed(IntPtr handle);
        Int32 GetShutterSpeed(IntPtr handle);
        Boolean SetShutterSpeed(IntPtr handle, Int32 speed);
        #endregion

        #region Camera API Temperature Sensor Methods
        /// <summary>
        /// Sensors are addressed by iSensor, and GetNmrTemperatureSensors gives the count. Readings
        /// are Double here but Int32 in the proxy's SensorInfo.
        /// </summary>
        Boolean GetTemperatureSensorInfo(IntPtr handle, Int32 iSensor, out Double temperature);
        Boolean GetNmrTemperatureSensors(IntPtr handle, out Int32 nSensor);
        #endregion

        #region Camera API Temperature Cooling Methods
        /// <summary>
        /// Set points are Double here but Int32 in IArtemisDLLTemperatureControlProxy, so values
        /// need an explicit conversion between the two.
        /// </summary>
        Boolean SetCooling(IntPtr handle, Double setPoint);
        Boolean SetFastCooling(IntPtr handle, Double setPoint);
        Boolean SetCoolingPower(IntPtr handle, Int32 setPower);
        Boolean GetPID_P(IntPtr handle, out Single prop);
        Boolean GetPID_I(IntPtr handle, out Single integral);
        Boolean GetPID_D(IntPtr handle, out Single diff);
        Boolean SetPID_P(IntPtr handle, Single proportional);
        Boolean SetPID_I(IntPtr handle, Single integral);
        Boolean SetPID_D(IntPtr handle, Single differential);
        /// <summary>
        /// CoolingInfo is the only call in this group that returns ArtemisError; it gives flags,
        /// level, minimum and maximum level, and set point as Int32 out values.
        /// </summary>
        ArtemisError CoolingInfo(IntPtr handle, out Int32 flags, out Int32 level, out Int32 minLevel, out Int32 maxLevel, out Int32 setPoint);
        Boolean CoolerWarmUp(IntPtr handle);
        Boolean GetWindowHeaterPower(IntPtr handle, out int windowHeaterPower);
        Boolean SetWindowHeaterPower(IntPtr handle, int windowHeaterPower);
        #endregion

        #region Camera API Voltage Monitor Methods
        Boolean HasVoltageMonitor(IntPtr handle);
        Boolean GetVoltage(IntPtr handle, out Single voltage);
        #endregion

        #region Camera API miscellaneous methods
        Boolean HighPriority(IntPtr handle, Boolean isOn);
        #endregion

    }

    public interface IArtemisDLLProxy
    {
        ISmartHandler<Int32> APIVersion { get; }
    }

    /// <summary>
    /// Binds one camera handle. The methods drop the handle argument and mostly return
    /// ArtemisError, while image readiness, column repair, gain and firmware capability keep
    /// Boolean.
    /// </summary>
    public interface IArtemisDLLCameraProxy
    {
        IntPtr Handle { get; }
        Boolean IsConnected { get; }

        ArtemisError CameraSerial(out Int32 flags, out Int32 serial);
        ArtemisError ColourProperties(out ArtemisColourType colourType, out Int32 normalOffsetX, out Int32 normalOffsetY, out Int32 previewOffsetX, out Int32 previewOffsetY);
        ArtemisError Properties(out ArtemisPropertiesWrapper properties);

        ArtemisError StartExposure(Single seconds);
        ArtemisError AbortExposure();
        ArtemisError StopExposure();
        Boolean ImageReady();
        Boolean ImageFailed();
        ArtemisCameraState CameraState();
        Int32 DownloadPercent();
        ArtemisError GetImageData(out Int32 x, out Int32 y, out Int32 w, out Int32 h, out Int32 binx, out Int32 biny);
        IntPtr ImageBuffer();

        ArtemisError Bin(Int32 x, Int32 y);
        ArtemisError GetBin(out Int32 x, out Int32 y);
        ArtemisError GetMaxBin(out Int32 x, out Int32 y);
        ArtemisError GetSubframe(out Int32 x, out Int32 y, out Int32 w, out Int32 h);
        ArtemisError Subframe(Int32 x, Int32 y, Int32 w, Int32 h);
        ArtemisError SubframePos(Int32 x, Int32 y);
        ArtemisError SubframeSize(Int32 w, Int32 h);
        ArtemisError SetSubSample(Boolean bSub);
        ArtemisError AutoAdjustBlackLevel(Boolean bEnable);
        IArray<Int32> GetColumnRepairColumns();
        Boolean SetColumnRepairColumns(IArray<Int32> columns);
        Boolean ClearColumnRepairColumns();
        Boolean SetColumnRepairFixColumns(Boolean fix);
        Boolean GetColumnRepairFixColumns();
        Boolean GetColumnRepairCanFixColumns();

        Boolean GetGain(Boolean isPreview, out Int32 gain, out Int32 offset);
        Boolean HasGain();
        Boolean SetGain(Boolean isPreview, Int32 gain, Int32 offset);

        Boolean CanUploadFirmware();
        ArtemisError UploadFirmware(String fileName);

        /// <summary>
        /// These capability checks return their answer through out parameters, so the return value
        /// can carry an ArtemisError.
        /// </summary>
        ArtemisError CanControlShutter(out Boolean canControl);
        ArtemisError OpenShutter();
        ArtemisError CloseShutter();
        ArtemisError CanSetShutterSpeed(out Boolean canSetShutterSpeed);
        ArtemisError GetShutterSpeed(out Int32 speed);
        ArtemisError SetShutterSpeed(Int32 speed);

        /// <summary>
        /// Temperature, EEPROM and camera-specific option calls live on these sub-proxies, not on
        /// the camera proxy itself.
        /// </summary>
        IArtemisDLLTemperatureControlProxy TemperatureControl { get; }

        IArtemisDLLEEPDevice2Proxy EEPDevice { get; }

        IArtemisDLLCameraSpecificOptionsProxy CameraSpecificOptions { get; }
    }

    public interface IArtemisDLLCameraSpecificOptionsProxy
    {
        Boolean HasCameraSpecificOption(UInt16 id);//Camera specific options have unique 16 bit integer IDs.
        ArtemisError CameraSpecificOptionGetData(UInt16 id, out IArray<Byte> data, Int32 dataLength, out Int32 actualLength);
        ArtemisError CameraSpecificOptionSetData(UInt16 id, IArray<Byte> data, Int32 dataLength);
    }

    /// <summary>
    /// Unlike the EEPROM calls in IArtemisDLL, both methods here take a password and an explicit
    /// length.
    /// </summary>
    public interface IArtemisDLLEEPDevice2Proxy
    {
        Boolean CanInteractWithEEPROM();//Check if this camera has an eeprom that can be written to
        ArtemisError WriteToEEPROM(String password, Int32 address, Int32 length, IArray<Byte> data);//Write the buffer data to the camera's eeprom at the specified address location
        ArtemisError ReadFromEEPROM(String password, Int32 address, Int32 length, out IArray<Byte> data);//Read from the EEPROM at the specified address into the provided buffer
    }

    /// <summary>
    /// Pointer is a raw address, so reading the bytes needs unsafe code or Marshal.Copy; Info
    /// carries text alongside the bytes.
    /// </summary>
    public interface IArtemisDLLImageBuffer
    {
        Int32 NmrBytes { get; }
        Int32 StartIndex { get; }//after this position the bytes represent part of the image
        String Info { get; }
        IntPtr Pointer { get; }
    }

    public interface IArtemisDLLTemperatureControlProxy
    {
        ArtemisError SetCooling(Int32 setpoint);
        ArtemisError SetFastCooling(Int32 setpoint);
        ArtemisError SetCoolingPower(Int32 setpoint);
        ArtemisError WarmUp();
        ArtemisError GetWindowHeaterPower(out int windowHeaterPower);
        ArtemisError SetWindowHeaterPower(int windowHeaterPower);

        ArtemisError SensorInfo(Int32 sensor, out Int32 temp);

        ArtemisError CoolingInfo(out Int32 flags, out Int32 level, out Int32 minlvl, out Int32 maxlvl, out Int32 setpoint);
    }

    /// <summary>
    /// Adds update methods that take the fields CoolingInfo and SensorInfo report, two of them with
    /// the error of the read. One caller can fill the object while others read it through the base
    /// interface.
    /// </summary>
    public interface IArtemisDLLTemperatureControlProxyEditor : IArtemisDLLTemperatureControlProxy
    {
        void UpdateSensorInfo(Int32 nSensor, Int32[] temps, ArtemisError sensorError);
        void UpdateCoolingFlags(Int32 flags);
        void UpdateCoolingInfo(Int32 flags, Int32 level, Int32 minlvl, Int32 maxlvl, Int32 setpoint, ArtemisError coolingError);
    }

    /// <summary>
    /// WaitForResponse takes a message and returns a message as the reply; Cycle takes no arguments
    /// and returns nothing.
    /// </summary>
    public interface IArtemisDLLServerCaller
    {
        void Cycle();
        IIxsalinMessage WaitForResponse(IIxsalinMessage message);
    }

    /// <summary>
    /// It has one type parameter, so it does not clash with the non-generic System.IAsyncResult
    /// even though System is imported.
    /// </summary>
    public interface IAsyncResult<T>
    {
        T Result { get; }
        Boolean HasError { get; }
        String Error { get; }
    }
}
