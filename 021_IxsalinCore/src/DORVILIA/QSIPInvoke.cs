/*
 * Declares the managed entry points into a native camera library, with a single static class
 * holding the P/Invoke signatures, buffer-length values and a callback delegate type. Every import
 * uses the Cdecl calling convention, so the caller cleans the stack and each signature must match
 * the native prototype exactly. Most functions take the UInt32 handle that DORVILIA_CreateHandle
 * writes through its ref argument, and each returns the native int status unchanged. Text comes
 * back through caller-sized StringBuilder buffers and numbers through out or ref parameters, so
 * callers must allocate first and then read the result.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Ixsalin.Core.DORVILIA
{
  //Binding our unmanaged library header
  public class QSIPInvoke
  {
    //Hold our library path
    private const string DLLPath = "DORVILIACameraCLib.dll";
    //Callback delegate function

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DORVILIACallback(uint handle, int x, int y, int w, int h, int binx, int biny, IntPtr imageBuffer, IntPtr info);

    //Constants
    public static int DORVILIA_HANDLE_INVALID = 0;

    /// <summary>
    /// Buffer sizes for the text getters: a StringBuilder passed to the matching getter should have
    /// at least this capacity, and the same number goes in as its bufferLength argument. These are
    /// static fields rather than const, so they can't be used in attribute arguments or switch
    /// labels.
    /// </summary>
    public static int DORVILIA_LENGTH_SERIAL_NUMBER = 16;
    /// <summary>
    /// Shared size for the description buffer read by DORVILIA_GetDescription. The driver-info and
    /// model values below use the same width.
    /// </summary>
    public static int DORVILIA_LENGTH_DESCRIPTION = 68;
    public static int DORVILIA_LENGTH_DRIVER_INFO = 68;
    public static int DORVILIA_LENGTH_MODEL_NAME = 68;
    public static int DORVILIA_LENGTH_MODEL_NUMBER = 68;
    /// <summary>
    /// Filter wheel names use a narrower 64-character size. This matters when a name passed to
    /// DORVILIA_NewFilterWheel or DORVILIA_SelectFilterWheel is checked against its limit.
    /// </summary>
    public static int DORVILIA_LENGTH_FILTER_WHEEL_NAME = 64;
    public static int DORVILIA_LENGTH_FILTER_WHEEL_POSITION_NAME = 64;
    /// <summary>
    /// The largest of these sizes, used for DORVILIA_GetLastError. A smaller StringBuilder capacity
    /// would let a reported bufferLength run past the managed buffer.
    /// </summary>
    public static int DORVILIA_LENGTH_ERROR_STRING = 128;
    /// <summary>
    /// Size of the text buffer for DORVILIA_GetLastExposureStartTime. The start time comes back as
    /// text, not as a numeric value.
    /// </summary>
    public static int DORVILIA_LENGTH_LAST_EXPOSURE_START_TIME = 64;

    // P/Invoke declarations
    
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_CreateHandle(ref UInt32 handle);

    /// <summary>
    /// Takes the handle by value, the counterpart of DORVILIA_CreateHandle above. After this call
    /// the released value should not be passed to any other import here.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_ReleaseHandle(UInt32 handle);

    /// <summary>
    /// Looks up a handle by serial number. With no CharSet given, the default Ansi marshaling sends
    /// serial as a null-terminated narrow copy. The handle is an out parameter, so the caller need
    /// not set it first.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_AlreadyConnected(out UInt32 handle, string serial);

    /// <summary>
    /// The only import here with neither a handle nor a return value. It acts on the library as a
    /// whole, and no status is reported back.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern void DORVILIA_Shutdown();

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_AbortExposure(UInt32 handle);

    /// <summary>
    /// The count written here can size the array or unmanaged block passed to the two listing calls
    /// that follow.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_AvailableCameraCount(UInt32 handle, out int count);

    /// <summary>
    /// Raw-pointer listing variant: the caller allocates unmanaged memory, passes its length, and
    /// decodes the contents with Marshal methods afterwards. The caller also owns freeing that
    /// memory.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_AvailableCameraList(UInt32 handle, IntPtr list, int listLength);

    /// <summary>
    /// String-array listing variant: the array length must be at least listLength. [In, Out] asks
    /// the marshaler to copy results back into the managed array after the call.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_AvailableCameras(UInt32 handle, [In, Out] string[] list, int listLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_CancelTriggerMode(UInt32 handle);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_Connect(UInt32 handle);

    /// <summary>
    /// LPStr sends pName as a null-terminated ANSI copy, and nameLength is passed separately.
    /// Callers should keep the two consistent, for example passing pName.Length.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_DeleteFilterWheel(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]string pName, int nameLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_Disconnect(UInt32 handle);

    /// <summary>
    /// The flag crosses as a 32-bit int rather than a bool, so the caller chooses the numeric
    /// value. The same applies to the other Int32 enable and open switches below.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_EnableHostTimedExposure(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_EnableShutterStatusOutput(UInt32 handle, Int32 value);

    /// <summary>
    /// Both enum arguments marshal as their underlying integral type. Their widths must match what
    /// the native function expects.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_EnableTriggerMode(UInt32 handle, DORVILIA_TriggerMode triggerMode, DORVILIA_TriggerPolarity triggerPolarity);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_ManualShutterOpen(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_NewFilterWheel(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]string pName, int nameLength);

    /// <summary>
    /// Duration is a 64-bit integer. This differs from DORVILIA_StartExposure, which takes its
    /// duration as a Double.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_PulseGuide(UInt32 handle, DORVILIA_GuideDirection guideDirection, Int64 duration);

    /// <summary>
    /// Managed-array overload: the array is pinned for the duration of the call and filled in
    /// place. bufferLength should not exceed pBuffer.Length, or the native side may write past the
    /// array.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_ReadImage(UInt32 handle, [In, Out] ushort[] pBuffer, int bufferLength);

    /// <summary>
    /// Pointer overload for callers that already hold unmanaged or fixed memory. It needs an unsafe
    /// context, and the caller must keep the memory valid and unmoved until the call returns.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public unsafe static extern int DORVILIA_ReadImage(UInt32 handle, [In, Out] UInt16* pBuffer, int bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SelectFilterWheel(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]string pName, int nameLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_ShowCameraSetupDialog(UInt32 handle);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_ShowFilterWheelSetupDialog(UInt32 handle);

    /// <summary>
    /// Duration is a Double and light is an int flag. Other signatures here describe the exposure
    /// as a sequence of start, image-ready polling and read.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_StartExposure(UInt32 handle, Double duration, Int32 light);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_StopExposure(UInt32 handle);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_TerminatePendingTrigger(UInt32 handle);

    /// <summary>
    /// The state is an enum written through out, so its marshaled width must equal the native field
    /// the library writes.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCameraState(UInt32 handle, out DORVILIA_CameraState pValue);

    /// <summary>
    /// The capability queries from here on all return their answer as an out Int32 rather than a
    /// bool. Callers compare the value against zero themselves.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanAbortExposure(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanAsymmetricBin(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanGetCoolerPower(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanGetPCBTemperature(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanPulseGuide(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetAntiBlooming(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetCCDTemperature(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetGainMode(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetLEDEnabled(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetFanMode(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetPreExposureFlush(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetReadoutSpeed(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetShutterPriority(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanSetSoundEnabled(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCanStopExposure(UInt32 handle, out Int32 pValue);

    /// <summary>
    /// This is ref, not out, so the caller must assign pValue before the call and its current value
    /// is passed in. Other getters below, such as the exposure limits and PCB temperature, follow
    /// the same rule.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCCDTemperature(UInt32 handle, ref Double pValue);

    /// <summary>
    /// Connection state comes back as a plain int written through out.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetConnectedState(UInt32 handle, out int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCoolerPower(UInt32 handle, out Double pValue);

    /// <summary>
    /// No CharSet is given, so the StringBuilder marshals as a narrow character buffer. The call
    /// fills it up to its capacity and copies it back. Pass DORVILIA_LENGTH_DESCRIPTION both as the
    /// capacity and as bufferLength.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetDescription(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetDriverInfo(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetElectronsPerADU(UInt32 handle, out Double pValue);

    /// <summary>
    /// No capacity is passed in, and listLength only comes back out, so the caller's array must
    /// already be large enough for whatever the library writes.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFilterWheelNames(UInt32 handle, [Out] string[] list, out int listLength);

    /// <summary>
    /// Gives the number of wheel positions. This can size the arrays used with the position-name
    /// and focus-offset calls.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFilterWheelPositionCount(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFullWellCapacity(UInt32 handle, out Double pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetHasFilterWheel(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetHasShutter(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetHeatSinkTemperature(UInt32 handle, out Double pValue);

    /// <summary>
    /// The ready flag is an Int32, which can be polled before calling DORVILIA_ReadImage.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageReady(UInt32 handle, out Int32 pValue);

    /// <summary>
    /// Width and height are reported separately. Their product is one way to size the ReadImage
    /// buffer; for example, 1024 by 768 gives 786432 elements.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageSizeX(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageSizeY(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetIsPulseGuiding(UInt32 handle, out Int32 pValue);

    /// <summary>
    /// Error text uses the same StringBuilder pattern, sized with DORVILIA_LENGTH_ERROR_STRING.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetLastError(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetLastExposureDuration(UInt32 handle, out Double pValue);

    /// <summary>
    /// Returns the start time as text in a caller-sized buffer, not as a numeric timestamp.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetLastExposureStartTime(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetMaxADU(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetMaxBinX(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetMaxBinY(UInt32 handle, out Int32 pValue);

    /// <summary>
    /// Unlike the neighbouring getters, this one and the minimum below take ref, so pValue must be
    /// initialised before the call.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetMaxExposureTime(UInt32 handle, ref double pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetMinExposureTime(UInt32 handle, ref Double pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetModelName(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetModelNumber(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPCBTemperature(UInt32 handle, ref Double pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPixelSizeX(UInt32 handle, ref Double pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPixelSizeY(UInt32 handle, ref Double pValue);

    /// <summary>
    /// Binning support is reported as an Int32 flag, alongside the maximum bin values read above.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPowerOfTwoBinning(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetSelectedFilterWheelName(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    /// <summary>
    /// A bool parameter without MarshalAs marshals as a 4-byte Win32 BOOL, so the native side must
    /// write a 32-bit value. The same holds for every other bool in this class.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetHasFX3FPGAFirmwareVersion(UInt32 handle, out bool pValue);

    /// <summary>
    /// Version parts come back as three 16-bit outs. For example, 1, 4 and 2 would read as version
    /// 1.4.2.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFX3FirmwareVersion(UInt32 handle, out UInt16 maj, out UInt16 min, out UInt16 patch);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFPGAFirmwareVersion(UInt32 handle, out UInt16 maj, out UInt16 min, out UInt16 patch);

    /// <summary>
    /// Anti-blooming, bin and setpoint values come in paired Get and Set imports. Each getter
    /// writes through out, and each setter takes the value directly.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetAntiBlooming(UInt32 handle, out DORVILIA_AntiBloom pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetAntiBlooming(UInt32 handle, DORVILIA_AntiBloom value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetBinX(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetBinX(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetBinY(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetBinY(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCCDTemperatureSetpoint(UInt32 handle, out Double pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetCCDTemperatureSetpoint(UInt32 handle, Double value);

    /// <summary>
    /// Cooler state is read through ref int, so the caller must initialise it first. It is written
    /// back with a plain int.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetCoolerOn(UInt32 handle, ref int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetCoolerOn(UInt32 handle, int value);

    /// <summary>
    /// A separate setter from DORVILIA_SetCoolerOn, taking the same int form.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetFastCoolerOn(UInt32 handle, int value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_HasDewHeater(UInt32 handle, out bool pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetDewHeaterOn(UInt32 handle, out bool pValue);

    /// <summary>
    /// Despite the p prefix, pValue is passed by value here, as a 4-byte BOOL.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetDewHeaterOn(UInt32 handle, bool pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFanMode(UInt32 handle, out DORVILIA_FanMode pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetFanMode(UInt32 handle, DORVILIA_FanMode value);

    /// <summary>
    /// DORVILIA_WarmUp below takes only the handle, and this query reports its progress as a 4-byte
    /// BOOL through out.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_WarmingUp(UInt32 handle, out bool warmingUp);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_WarmUp(UInt32 handle);

    /// <summary>
    /// long is 64-bit in C#, so the native array elements must be 64-bit. The length only comes
    /// out, so the caller sizes pValues ahead of time, for instance from the position count.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFilterWheelFocusOffsets(UInt32 handle, long[] pValues, out int valuesLength);

    /// <summary>
    /// Here valuesLength goes in, and should not exceed pValues.Length.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetFilterWheelFocusOffsets(UInt32 handle, long[] pValues, int valuesLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFilterWheelPosition(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetFilterWheelPosition(UInt32 handle, Int32 pValue);

    /// <summary>
    /// Same sizing rule as DORVILIA_GetFilterWheelNames: there is no capacity argument, and
    /// listLength is only written back.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetFilterWheelPositionNames(UInt32 handle, [Out]string[] list, out int listLength);

    /// <summary>
    /// Writes names from the array; listLength should not exceed list.Length.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetFilterWheelPositionNames(UInt32 handle, [In, Out] string[] list, int listLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetGainMode(UInt32 handle, out DORVILIA_GainMode pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetGainMode(UInt32 handle, DORVILIA_GainMode value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_HasCustomGain(UInt32 handle, out bool value);

    /// <summary>
    /// Range bounds are 16-bit unsigned. A value outside the range given to DORVILIA_SetGain needs
    /// an explicit cast, which wraps: casting 70000 gives 4464.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetGainRange(UInt32 handle, out UInt16 min, out UInt16 max);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetGain(UInt32 handle, out UInt16 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetGain(UInt32 handle, UInt16 value);

    /// <summary>
    /// Offset range, getter and setter mirror the gain trio, all using UInt16.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetOffsetRange(UInt32 handle, out UInt16 min, out UInt16 max);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetOffset(UInt32 handle, out UInt16 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetOffset(UInt32 handle, UInt16 value);

    /// <summary>
    /// The subframe is set through NumX, NumY, StartX and StartY, each with its own getter and
    /// setter taking Int32.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageNumX(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetImageNumX(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageNumY(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetImageNumY(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageStartX(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetImageStartX(UInt32 handle, Int32 value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetImageStartY(UInt32 handle, out Int32 pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetImageStartY(UInt32 handle, Int32 value);

    /// <summary>
    /// Flag read through ref int, so the caller must initialise it first. The setter takes a plain
    /// int.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetIsMainCamera(UInt32 handle, ref int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetIsMainCamera(UInt32 handle, int value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetManualShutterMode(UInt32 handle, ref int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetManualShutterMode(UInt32 handle, int value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetMaskPixels(UInt32 handle, ref int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetMaskPixels(UInt32 handle, int value);

    /// <summary>
    /// valuesLength is ref, so it goes in with the caller's value and may come back changed. Both
    /// arrays must hold at least the number of entries it allows.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPixelMask(UInt32 handle, Int32[] pValuesX, Int32[] pValuesY, ref int valuesLength);

    /// <summary>
    /// Pointer overload of the mask getter. It lets the caller pass unmanaged blocks it allocated
    /// instead of managed arrays.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPixelMask(UInt32 handle, IntPtr pValuesX, IntPtr pValuesY, ref int valuesLength);

    /// <summary>
    /// Writes a mask from two parallel coordinate arrays. Entry i of pValuesX pairs with entry i of
    /// pValuesY, and both arrays need at least valuesLength entries.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetPixelMask(UInt32 handle, Int32[] pValuesX, Int32[] pValuesY, int valuesLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetPreExposureFlush(UInt32 handle, out DORVILIA_PreExposureFlush pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetPreExposureFlush(UInt32 handle, DORVILIA_PreExposureFlush value);

    /// <summary>
    /// LED and sound flags follow the ref int getter and plain int setter pattern.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetLEDEnabled(UInt32 handle, ref int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetLEDEnabled(UInt32 handle, int value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetReadoutSpeed(UInt32 handle, out DORVILIA_ReadoutSpeed pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetReadoutSpeed(UInt32 handle, DORVILIA_ReadoutSpeed value);

    /// <summary>
    /// The serial number buffer is sized with DORVILIA_LENGTH_SERIAL_NUMBER, the smallest of the
    /// length values.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetSerialNumber(UInt32 handle, StringBuilder pBuffer, Int32 bufferLength);

    /// <summary>
    /// Sends the serial number as a null-terminated ANSI copy, with the length passed alongside.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetSerialNumber(UInt32 handle, [MarshalAs(UnmanagedType.LPStr)]string pBuffer, Int32 bufferLength);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetShutterPriority(UInt32 handle, out DORVILIA_ShutterPriority pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetShutterPriority(UInt32 handle, DORVILIA_ShutterPriority value);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_GetSoundEnabled(UInt32 handle, ref int pValue);

    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetSoundEnabled(UInt32 handle, int value);

    /// <summary>
    /// The marshaler builds a native function pointer for the delegate, but doesn't keep the
    /// delegate alive after the call. The caller must keep a reference to it, for example in a
    /// field, for as long as the library may call it; otherwise garbage collection can free it.
    /// </summary>
    [DllImport(QSIPInvoke.DLLPath, CallingConvention = CallingConvention.Cdecl)]
    public static extern int DORVILIA_SetCallback(UInt32 handle, DORVILIACallback callback);
  }
}
