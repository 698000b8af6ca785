using System;
using System.Text;

namespace Ixsalin.Core.DORVILIA
{
    /// <summary>
    /// The DORVILIA camera library as 015 uses it: one call per library function, a handle per connection.
    /// Every method returns true when the library reports success.
    /// </summary>
    public interface IQSIDLL : IShutdown
    {
        #region Handles and Connection
        UInt32 CreateHandle();
        Boolean ReleaseHandle(UInt32 handle);
        Boolean AvailableCameraCount(UInt32 handle, out Int32 count);
        Boolean AvailableCameras(UInt32 handle, ref String[] serials, Int32 listLength);
        Boolean SetSerialNumber(UInt32 handle, String serial, Int32 length);
        Boolean Connect(UInt32 handle);
        Boolean Disconnect(UInt32 handle);
        Boolean GetConnectedState(UInt32 handle, ref Boolean connected);
        Boolean SetCallback(UInt32 handle, QSIPInvoke.DORVILIACallback callback);
        #endregion

        #region Camera Details
        Boolean GetModelName(UInt32 handle, out String name, Int32 length);
        Boolean GetSerialNumber(UInt32 handle, out String serial, Int32 length);
        Boolean GetDescription(UInt32 handle, ref StringBuilder description, Int32 length);
        Boolean GetImageSizeX(UInt32 handle, out Int32 value);
        Boolean GetImageSizeY(UInt32 handle, out Int32 value);
        Boolean GetPixelSizeX(UInt32 handle, ref Double value);
        Boolean GetPixelSizeY(UInt32 handle, ref Double value);
        Boolean GetMaxBinX(UInt32 handle, out Int32 value);
        Boolean GetMaxBinY(UInt32 handle, out Int32 value);
        Boolean GetHasFilterWheel(UInt32 handle, out Boolean value);
        Boolean GetHasShutter(UInt32 handle, out Boolean value);
        Boolean GetCanPulseGuide(UInt32 handle, out Boolean value);
        #endregion

        #region Binning and Subframe
        Boolean GetBinX(UInt32 handle, out Int32 value);
        Boolean GetBinY(UInt32 handle, out Int32 value);
        Boolean SetBinX(UInt32 handle, Int32 value);
        Boolean SetBinY(UInt32 handle, Int32 value);
        Boolean GetImageStartX(UInt32 handle, out Int32 value);
        Boolean GetImageStartY(UInt32 handle, out Int32 value);
        Boolean SetImageStartX(UInt32 handle, Int32 value);
        Boolean SetImageStartY(UInt32 handle, Int32 value);
        Boolean GetImageNumX(UInt32 handle, out Int32 value);
        Boolean GetImageNumY(UInt32 handle, out Int32 value);
        Boolean SetImageNumX(UInt32 handle, Int32 value);
        Boolean SetImageNumY(UInt32 handle, Int32 value);
        #endregion

        #region Exposure
        Boolean StartExposure(UInt32 handle, Double seconds, Boolean light);
        Boolean AbortExposure(UInt32 handle);
        Boolean GetCameraState(UInt32 handle, out DORVILIA_CameraState state);
        Boolean GetImageReady(UInt32 handle, out Boolean ready);
        unsafe Boolean ReadImage(UInt32 handle, UInt16* pixels, Int32 length);
        Boolean ManualShutterOpen(UInt32 handle, Boolean open);
        Boolean PulseGuide(UInt32 handle, DORVILIA_GuideDirection direction, Int32 milliseconds);
        #endregion

        #region Cooling
        Boolean GetCanSetCCDTemperature(UInt32 handle, out Boolean value);
        Boolean GetCanGetCoolerPower(UInt32 handle, out Boolean value);
        Boolean GetCCDTemperature(UInt32 handle, ref Double value);
        Boolean GetCCDTemperatureSetpoint(UInt32 handle, out Double value);
        Boolean SetCCDTemperatureSetpoint(UInt32 handle, Double value);
        Boolean GetCoolerOn(UInt32 handle, out Boolean value);
        Boolean SetCoolerOn(UInt32 handle, Boolean value);
        Boolean SetFastCoolerOn(UInt32 handle, Boolean value);
        Boolean GetCoolerPower(UInt32 handle, out Double value);
        Boolean WarmUp(UInt32 handle);
        Boolean WarmingUp(UInt32 handle, ref Boolean value);
        #endregion

        #region Filter Wheel
        Boolean GetFilterWheelPositionCount(UInt32 handle, out Int32 value);
        Boolean GetFilterWheelPosition(UInt32 handle, out Int32 value);
        Boolean SetFilterWheelPosition(UInt32 handle, Int32 value);
        #endregion

        #region Camera Specific Options
        Boolean GetLEDEnabled(UInt32 handle, out Boolean value);
        Boolean SetLEDEnabled(UInt32 handle, Boolean value);
        Boolean GetCanSetLEDEnabled(UInt32 handle, out Boolean value);
        Boolean GetSoundEnabled(UInt32 handle, out Boolean value);
        Boolean SetSoundEnabled(UInt32 handle, Boolean value);
        Boolean GetCanSetSoundEnabled(UInt32 handle, out Boolean value);
        Boolean GetFanMode(UInt32 handle, out DORVILIA_FanMode value);
        Boolean SetFanMode(UInt32 handle, DORVILIA_FanMode value);
        Boolean GetCanSetFanMode(UInt32 handle, out Boolean value);
        Boolean GetGainMode(UInt32 handle, out DORVILIA_GainMode value);
        Boolean SetGainMode(UInt32 handle, DORVILIA_GainMode value);
        Boolean HasCustomGain(UInt32 handle, out Boolean value);
        Boolean GetShutterPriority(UInt32 handle, out DORVILIA_ShutterPriority value);
        Boolean SetShutterPriority(UInt32 handle, DORVILIA_ShutterPriority value);
        Boolean GetCanSetShutterPriorityEx(UInt32 handle, out Boolean value);
        Boolean GetAntiBlooming(UInt32 handle, out DORVILIA_AntiBloom value);
        Boolean SetAntiBlooming(UInt32 handle, DORVILIA_AntiBloom value);
        Boolean GetCanSetAntiBlooming(UInt32 handle, out Boolean value);
        Boolean GetPreExposureFlush(UInt32 handle, out DORVILIA_PreExposureFlush value);
        Boolean SetPreExposureFlush(UInt32 handle, DORVILIA_PreExposureFlush value);
        Boolean GetCanSetPreExposureFlush(UInt32 handle, out Boolean value);
        Boolean GetReadoutSpeed(UInt32 handle, out DORVILIA_ReadoutSpeed value);
        Boolean SetReadoutSpeed(UInt32 handle, DORVILIA_ReadoutSpeed value);
        Boolean GetCanSetReadoutSpeed(UInt32 handle, out Boolean value);
        Boolean GetMaskPixels(UInt32 handle, out Boolean value);
        Boolean SetMaskPixels(UInt32 handle, Boolean value);
        Boolean GetPixelMaskEx(UInt32 handle, out DORVILIAPixelMasks masks);
        Boolean SetPixelMaskEx(UInt32 handle, DORVILIAPixelMasks masks);
        Boolean GetGain(UInt32 handle, out UInt16 value);
        Boolean SetGain(UInt32 handle, UInt16 value);
        Boolean GetGainRange(UInt32 handle, out UInt16 min, out UInt16 max);
        Boolean GetOffset(UInt32 handle, out UInt16 value);
        Boolean SetOffset(UInt32 handle, UInt16 value);
        Boolean GetOffsetRange(UInt32 handle, out UInt16 min, out UInt16 max);
        Boolean HasDewHeater(UInt32 handle, out Boolean value);
        Boolean GetDewHeaterOn(UInt32 handle, out Boolean value);
        Boolean SetDewHeaterOn(UInt32 handle, Boolean value);
        Boolean GetHasFX3FPGAFirmwareVersion(UInt32 handle, out Boolean value);
        Boolean GetFX3FirmwareVersion(UInt32 handle, out UInt16 major, out UInt16 minor, out UInt16 patch);
        Boolean GetFPGAFirmwareVersion(UInt32 handle, out UInt16 major, out UInt16 minor, out UInt16 patch);
        #endregion
    }
}
