using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixsalin.Core.DORVILIA
{
    /// <summary>
    /// IQSIDLL over the DORVILIACameraCLib.dll functions of QSIPInvoke. The library returns 0 on success.
    /// Out values the library does not set are left at their defaults.
    /// </summary>
    public class QSIDLLWrapper : IQSIDLL
    {
        private static Boolean Ok(Int32 result)
        {
            return result == 0;
        }

        private static Boolean GetBool(Int32 result, Int32 value, out Boolean b)
        {
            b = Ok(result) && value != 0;
            return Ok(result);
        }

        private static Boolean GetString(Int32 result, StringBuilder buffer, out String s)
        {
            s = Ok(result) ? buffer.ToString() : String.Empty;
            return Ok(result);
        }

        #region IShutdown

        public void Shutdown()
        {
            QSIPInvoke.DORVILIA_Shutdown();
        }

        #endregion

        #region Handles and Connection

        public UInt32 CreateHandle()
        {
            UInt32 handle = 0;
            if (!Ok(QSIPInvoke.DORVILIA_CreateHandle(ref handle)))
            {
                return (UInt32)QSIPInvoke.DORVILIA_HANDLE_INVALID;
            }
            return handle;
        }

        public Boolean ReleaseHandle(UInt32 handle)
        {
            return Ok(QSIPInvoke.DORVILIA_ReleaseHandle(handle));
        }

        public Boolean AvailableCameraCount(UInt32 handle, out Int32 count)
        {
            count = 0;
            return Ok(QSIPInvoke.DORVILIA_AvailableCameraCount(handle, out count));
        }

        /// <summary>
        /// Fills serials with listLength serial numbers ("" past the cameras found).
        /// The list is passed by hand as an array of string buffers of DORVILIA_LENGTH_SERIAL_NUMBER bytes,
        /// which the library fills; Mono does not copy a string[] argument back.
        /// </summary>
        public Boolean AvailableCameras(UInt32 handle, ref String[] serials, Int32 listLength)
        {
            if (listLength < 1)
            {
                return false;
            }
            Int32 size = QSIPInvoke.DORVILIA_LENGTH_SERIAL_NUMBER;
            IntPtr list = Marshal.AllocHGlobal(IntPtr.Size * listLength);
            IntPtr buffers = Marshal.AllocHGlobal(size * listLength);
            try
            {
                for (int i = 0; i < listLength; i++)
                {
                    Marshal.WriteByte(buffers, i * size, 0);
                    Marshal.WriteIntPtr(list, i * IntPtr.Size, buffers + i * size);
                }
                if (!Ok(QSIPInvoke.DORVILIA_AvailableCameraList(handle, list, listLength)))
                {
                    return false;
                }
                String[] result = new String[listLength];
                for (int i = 0; i < listLength; i++)
                {
                    result[i] = Marshal.PtrToStringAnsi(buffers + i * size);
                }
                serials = result;
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(list);
                Marshal.FreeHGlobal(buffers);
            }
        }

        public Boolean SetSerialNumber(UInt32 handle, String serial, Int32 length)
        {
            return Ok(QSIPInvoke.DORVILIA_SetSerialNumber(handle, serial ?? String.Empty, length));
        }

        public Boolean Connect(UInt32 handle)
        {
            return Ok(QSIPInvoke.DORVILIA_Connect(handle));
        }

        public Boolean Disconnect(UInt32 handle)
        {
            return Ok(QSIPInvoke.DORVILIA_Disconnect(handle));
        }

        public Boolean GetConnectedState(UInt32 handle, ref Boolean connected)
        {
            Int32 value = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetConnectedState(handle, out value), value, out connected);
        }

        public Boolean SetCallback(UInt32 handle, QSIPInvoke.DORVILIACallback callback)
        {
            return Ok(QSIPInvoke.DORVILIA_SetCallback(handle, callback));
        }

        #endregion

        #region Camera Details

        public Boolean GetModelName(UInt32 handle, out String name, Int32 length)
        {
            StringBuilder buffer = new StringBuilder(length);
            return GetString(QSIPInvoke.DORVILIA_GetModelName(handle, buffer, length), buffer, out name);
        }

        public Boolean GetSerialNumber(UInt32 handle, out String serial, Int32 length)
        {
            StringBuilder buffer = new StringBuilder(length);
            return GetString(QSIPInvoke.DORVILIA_GetSerialNumber(handle, buffer, length), buffer, out serial);
        }

        public Boolean GetDescription(UInt32 handle, ref StringBuilder description, Int32 length)
        {
            if (description == null)
            {
                description = new StringBuilder(length);
            }
            description.EnsureCapacity(length);
            return Ok(QSIPInvoke.DORVILIA_GetDescription(handle, description, length));
        }

        public Boolean GetImageSizeX(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetImageSizeX(handle, out value));
        }

        public Boolean GetImageSizeY(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetImageSizeY(handle, out value));
        }

        public Boolean GetPixelSizeX(UInt32 handle, ref Double value)
        {
            return Ok(QSIPInvoke.DORVILIA_GetPixelSizeX(handle, ref value));
        }

        public Boolean GetPixelSizeY(UInt32 handle, ref Double value)
        {
            return Ok(QSIPInvoke.DORVILIA_GetPixelSizeY(handle, ref value));
        }

        public Boolean GetMaxBinX(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetMaxBinX(handle, out value));
        }

        public Boolean GetMaxBinY(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetMaxBinY(handle, out value));
        }

        public Boolean GetHasFilterWheel(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetHasFilterWheel(handle, out v), v, out value);
        }

        public Boolean GetHasShutter(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetHasShutter(handle, out v), v, out value);
        }

        public Boolean GetCanPulseGuide(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanPulseGuide(handle, out v), v, out value);
        }

        #endregion

        #region Binning and Subframe

        public Boolean GetBinX(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetBinX(handle, out value));
        }

        public Boolean GetBinY(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetBinY(handle, out value));
        }

        public Boolean SetBinX(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetBinX(handle, value));
        }

        public Boolean SetBinY(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetBinY(handle, value));
        }

        public Boolean GetImageStartX(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetImageStartX(handle, out value));
        }

        public Boolean GetImageStartY(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetImageStartY(handle, out value));
        }

        public Boolean SetImageStartX(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetImageStartX(handle, value));
        }

        public Boolean SetImageStartY(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetImageStartY(handle, value));
        }

        public Boolean GetImageNumX(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetImageNumX(handle, out value));
        }

        public Boolean GetImageNumY(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetImageNumY(handle, out value));
        }

        public Boolean SetImageNumX(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetImageNumX(handle, value));
        }

        public Boolean SetImageNumY(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetImageNumY(handle, value));
        }

        #endregion

        #region Exposure

        public Boolean StartExposure(UInt32 handle, Double seconds, Boolean light)
        {
            return Ok(QSIPInvoke.DORVILIA_StartExposure(handle, seconds, light ? 1 : 0));
        }

        public Boolean AbortExposure(UInt32 handle)
        {
            return Ok(QSIPInvoke.DORVILIA_AbortExposure(handle));
        }

        public Boolean GetCameraState(UInt32 handle, out DORVILIA_CameraState state)
        {
            if (!Ok(QSIPInvoke.DORVILIA_GetCameraState(handle, out state)))
            {
                state = DORVILIA_CameraState.DORVILIA_CAMERA_ERROR;
                return false;
            }
            return true;
        }

        public Boolean GetImageReady(UInt32 handle, out Boolean ready)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetImageReady(handle, out v), v, out ready);
        }

        public unsafe Boolean ReadImage(UInt32 handle, UInt16* pixels, Int32 length)
        {
            return Ok(QSIPInvoke.DORVILIA_ReadImage(handle, pixels, length));
        }

        public Boolean ManualShutterOpen(UInt32 handle, Boolean open)
        {
            return Ok(QSIPInvoke.DORVILIA_ManualShutterOpen(handle, open ? 1 : 0));
        }

        public Boolean PulseGuide(UInt32 handle, DORVILIA_GuideDirection direction, Int32 milliseconds)
        {
            return Ok(QSIPInvoke.DORVILIA_PulseGuide(handle, direction, milliseconds));
        }

        #endregion

        #region Cooling

        public Boolean GetCanSetCCDTemperature(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetCCDTemperature(handle, out v), v, out value);
        }

        public Boolean GetCanGetCoolerPower(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanGetCoolerPower(handle, out v), v, out value);
        }

        public Boolean GetCCDTemperature(UInt32 handle, ref Double value)
        {
            return Ok(QSIPInvoke.DORVILIA_GetCCDTemperature(handle, ref value));
        }

        public Boolean GetCCDTemperatureSetpoint(UInt32 handle, out Double value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetCCDTemperatureSetpoint(handle, out value));
        }

        public Boolean SetCCDTemperatureSetpoint(UInt32 handle, Double value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetCCDTemperatureSetpoint(handle, value));
        }

        public Boolean GetCoolerOn(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCoolerOn(handle, ref v), v, out value);
        }

        public Boolean SetCoolerOn(UInt32 handle, Boolean value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetCoolerOn(handle, value ? 1 : 0));
        }

        public Boolean SetFastCoolerOn(UInt32 handle, Boolean value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetFastCoolerOn(handle, value ? 1 : 0));
        }

        public Boolean GetCoolerPower(UInt32 handle, out Double value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetCoolerPower(handle, out value));
        }

        public Boolean WarmUp(UInt32 handle)
        {
            return Ok(QSIPInvoke.DORVILIA_WarmUp(handle));
        }

        public Boolean WarmingUp(UInt32 handle, ref Boolean value)
        {
            Boolean v = false;
            if (!Ok(QSIPInvoke.DORVILIA_WarmingUp(handle, out v)))
            {
                return false;
            }
            value = v;
            return true;
        }

        #endregion

        #region Filter Wheel

        public Boolean GetFilterWheelPositionCount(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetFilterWheelPositionCount(handle, out value));
        }

        public Boolean GetFilterWheelPosition(UInt32 handle, out Int32 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetFilterWheelPosition(handle, out value));
        }

        public Boolean SetFilterWheelPosition(UInt32 handle, Int32 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetFilterWheelPosition(handle, value));
        }

        #endregion

        #region Camera Specific Options

        public Boolean GetLEDEnabled(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetLEDEnabled(handle, ref v), v, out value);
        }

        public Boolean SetLEDEnabled(UInt32 handle, Boolean value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetLEDEnabled(handle, value ? 1 : 0));
        }

        public Boolean GetCanSetLEDEnabled(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetLEDEnabled(handle, out v), v, out value);
        }

        public Boolean GetSoundEnabled(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetSoundEnabled(handle, ref v), v, out value);
        }

        public Boolean SetSoundEnabled(UInt32 handle, Boolean value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetSoundEnabled(handle, value ? 1 : 0));
        }

        public Boolean GetCanSetSoundEnabled(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetSoundEnabled(handle, out v), v, out value);
        }

        public Boolean GetFanMode(UInt32 handle, out DORVILIA_FanMode value)
        {
            value = default(DORVILIA_FanMode);
            return Ok(QSIPInvoke.DORVILIA_GetFanMode(handle, out value));
        }

        public Boolean SetFanMode(UInt32 handle, DORVILIA_FanMode value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetFanMode(handle, value));
        }

        public Boolean GetCanSetFanMode(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetFanMode(handle, out v), v, out value);
        }

        public Boolean GetGainMode(UInt32 handle, out DORVILIA_GainMode value)
        {
            value = default(DORVILIA_GainMode);
            return Ok(QSIPInvoke.DORVILIA_GetGainMode(handle, out value));
        }

        public Boolean SetGainMode(UInt32 handle, DORVILIA_GainMode value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetGainMode(handle, value));
        }

        public Boolean HasCustomGain(UInt32 handle, out Boolean value)
        {
            value = false;
            return Ok(QSIPInvoke.DORVILIA_HasCustomGain(handle, out value));
        }

        public Boolean GetShutterPriority(UInt32 handle, out DORVILIA_ShutterPriority value)
        {
            value = default(DORVILIA_ShutterPriority);
            return Ok(QSIPInvoke.DORVILIA_GetShutterPriority(handle, out value));
        }

        public Boolean SetShutterPriority(UInt32 handle, DORVILIA_ShutterPriority value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetShutterPriority(handle, value));
        }

        public Boolean GetCanSetShutterPriorityEx(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetShutterPriority(handle, out v), v, out value);
        }

        public Boolean GetAntiBlooming(UInt32 handle, out DORVILIA_AntiBloom value)
        {
            value = default(DORVILIA_AntiBloom);
            return Ok(QSIPInvoke.DORVILIA_GetAntiBlooming(handle, out value));
        }

        public Boolean SetAntiBlooming(UInt32 handle, DORVILIA_AntiBloom value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetAntiBlooming(handle, value));
        }

        public Boolean GetCanSetAntiBlooming(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetAntiBlooming(handle, out v), v, out value);
        }

        public Boolean GetPreExposureFlush(UInt32 handle, out DORVILIA_PreExposureFlush value)
        {
            value = default(DORVILIA_PreExposureFlush);
            return Ok(QSIPInvoke.DORVILIA_GetPreExposureFlush(handle, out value));
        }

        public Boolean SetPreExposureFlush(UInt32 handle, DORVILIA_PreExposureFlush value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetPreExposureFlush(handle, value));
        }

        public Boolean GetCanSetPreExposureFlush(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetPreExposureFlush(handle, out v), v, out value);
        }

        public Boolean GetReadoutSpeed(UInt32 handle, out DORVILIA_ReadoutSpeed value)
        {
            value = default(DORVILIA_ReadoutSpeed);
            return Ok(QSIPInvoke.DORVILIA_GetReadoutSpeed(handle, out value));
        }

        public Boolean SetReadoutSpeed(UInt32 handle, DORVILIA_ReadoutSpeed value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetReadoutSpeed(handle, value));
        }

        public Boolean GetCanSetReadoutSpeed(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetCanSetReadoutSpeed(handle, out v), v, out value);
        }

        public Boolean GetMaskPixels(UInt32 handle, out Boolean value)
        {
            Int32 v = 0;
            return GetBool(QSIPInvoke.DORVILIA_GetMaskPixels(handle, ref v), v, out value);
        }

        public Boolean SetMaskPixels(UInt32 handle, Boolean value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetMaskPixels(handle, value ? 1 : 0));
        }

        /// <summary>
        /// Reads the masked pixels into a list that writes itself back to the camera when it is updated.
        /// </summary>
        public Boolean GetPixelMaskEx(UInt32 handle, out DORVILIAPixelMasks masks)
        {
            masks = new DORVILIAPixelMasks(handle, this.SetPixelMaskEx);
            Int32 length = 0;
            if (!Ok(QSIPInvoke.DORVILIA_GetPixelMask(handle, IntPtr.Zero, IntPtr.Zero, ref length)))
            {
                return false;
            }
            Int32[] x = new Int32[length];
            Int32[] y = new Int32[length];
            if (length > 0 && !Ok(QSIPInvoke.DORVILIA_GetPixelMask(handle, x, y, ref length)))
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                masks.Add(new DORVILIAPixelMask(x[i], y[i], masks), false);
            }
            return true;
        }

        public Boolean SetPixelMaskEx(UInt32 handle, DORVILIAPixelMasks masks)
        {
            int count = masks == null ? 0 : masks.Count;
            Int32[] x = new Int32[count];
            Int32[] y = new Int32[count];
            for (int i = 0; i < count; i++)
            {
                x[i] = masks[i].X.Value.Value;
                y[i] = masks[i].Y.Value.Value;
            }
            return Ok(QSIPInvoke.DORVILIA_SetPixelMask(handle, x, y, count));
        }

        public Boolean GetGain(UInt32 handle, out UInt16 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetGain(handle, out value));
        }

        public Boolean SetGain(UInt32 handle, UInt16 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetGain(handle, value));
        }

        public Boolean GetGainRange(UInt32 handle, out UInt16 min, out UInt16 max)
        {
            min = max = 0;
            return Ok(QSIPInvoke.DORVILIA_GetGainRange(handle, out min, out max));
        }

        public Boolean GetOffset(UInt32 handle, out UInt16 value)
        {
            value = 0;
            return Ok(QSIPInvoke.DORVILIA_GetOffset(handle, out value));
        }

        public Boolean SetOffset(UInt32 handle, UInt16 value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetOffset(handle, value));
        }

        public Boolean GetOffsetRange(UInt32 handle, out UInt16 min, out UInt16 max)
        {
            min = max = 0;
            return Ok(QSIPInvoke.DORVILIA_GetOffsetRange(handle, out min, out max));
        }

        public Boolean HasDewHeater(UInt32 handle, out Boolean value)
        {
            value = false;
            return Ok(QSIPInvoke.DORVILIA_HasDewHeater(handle, out value));
        }

        public Boolean GetDewHeaterOn(UInt32 handle, out Boolean value)
        {
            value = false;
            return Ok(QSIPInvoke.DORVILIA_GetDewHeaterOn(handle, out value));
        }

        public Boolean SetDewHeaterOn(UInt32 handle, Boolean value)
        {
            return Ok(QSIPInvoke.DORVILIA_SetDewHeaterOn(handle, value));
        }

        public Boolean GetHasFX3FPGAFirmwareVersion(UInt32 handle, out Boolean value)
        {
            value = false;
            return Ok(QSIPInvoke.DORVILIA_GetHasFX3FPGAFirmwareVersion(handle, out value));
        }

        public Boolean GetFX3FirmwareVersion(UInt32 handle, out UInt16 major, out UInt16 minor, out UInt16 patch)
        {
            major = minor = patch = 0;
            return Ok(QSIPInvoke.DORVILIA_GetFX3FirmwareVersion(handle, out major, out minor, out patch));
        }

        public Boolean GetFPGAFirmwareVersion(UInt32 handle, out UInt16 major, out UInt16 minor, out UInt16 patch)
        {
            major = minor = patch = 0;
            return Ok(QSIPInvoke.DORVILIA_GetFPGAFirmwareVersion(handle, out major, out minor, out patch));
        }

        #endregion
    }
}
