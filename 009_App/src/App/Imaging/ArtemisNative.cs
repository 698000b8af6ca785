/*
 * Declares P/Invoke entry points into the native ArtemisHsc.dll library for device discovery,
 * connection, exposure, image readout, binning, gain, guiding and library-wide error settings.
 * Calls that take a device index work on the enumerated device list. Calls that take an IntPtr
 * work on the handle returned by Connect.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Imaging;

public class ArtemisNative
{
	/// <summary>
	/// The returned IntPtr is the handle that every declaration below taking a handle expects,
	/// through to Disconnect.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisConnect")]
	private static extern IntPtr Connect(int deviceIndex);

	/// <summary>
	/// UnmanagedType.I1 marshals the native result as a one-byte boolean instead of the default
	/// four-byte Win32 BOOL. The same attribute recurs on the other bool returns and arguments that
	/// carry it.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisIsConnected")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool IsConnected(IntPtr handle);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisDisconnect")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool Disconnect(IntPtr handle);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisDeviceIsCamera")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool DeviceIsCamera(int deviceIndex);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisOpenDevice")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool OpenDevice(int deviceIndex);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisCloseDevice")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool CloseDevice(int deviceIndex);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisRefreshDevices")]
	private static extern int RefreshDevices();

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisDevicePresent")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool DevicePresent(int deviceIndex);

	/// <summary>
	/// The native code fills the StringBuilder in place, so the caller must give it enough capacity
	/// before the call.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisDeviceName")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool GetDeviceName(int deviceIndex, StringBuilder name);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisDeviceSerial")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool GetDeviceSerial(int deviceIndex, StringBuilder serial);

	/// <summary>
	/// CameraInfo is passed by reference so the native side fills the caller's struct. Its layout
	/// must match the native structure field for field.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisProperties")]
	private static extern int GetProperties(IntPtr handle, ref CameraInfo info);

	/// <summary>
	/// Returns the colour type and four integers through ref parameters, so each must hold a valid
	/// variable before the call.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisColourProperties")]
	private static extern int GetColourProperties(IntPtr handle, ref ResultFormat colourType, ref int value1, ref int value2, ref int value3, ref int value4);

	/// <summary>
	/// There are two ways to start an exposure here: a float count of seconds, or a whole number of
	/// milliseconds through StartExposureMs.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisStartExposure")]
	private static extern int StartExposure(IntPtr handle, float seconds);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisStartExposureMS")]
	private static extern int StartExposureMs(IntPtr handle, int milliseconds);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisStopExposure")]
	private static extern int StopExposure(IntPtr handle);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisImageReadyNET")]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool ImageReady(IntPtr handle);

	/// <summary>
	/// Reports the readout region and binning through six ref ints: origin x and y, width, height,
	/// and the horizontal and vertical bin factors.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisGetImageData")]
	private static extern int GetImageData(IntPtr handle, ref int x, ref int y, ref int width, ref int height, ref int binX, ref int binY);

	/// <summary>
	/// Returns a raw pointer into native memory, not a managed array. SysUInt marshals it as a
	/// pointer-sized unsigned integer, so the pixels must be copied out with interop calls.
	/// </summary>
	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisImageBuffer")]
	[return: MarshalAs(UnmanagedType.SysUInt)]
	private static extern IntPtr GetImageBuffer(IntPtr handle);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisBin")]
	private static extern int SetBin(IntPtr handle, int binX, int binY);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisSetContinuousExposingMode")]
	private static extern int SetContinuousExposingMode(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool enable);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisAutoAdjustBlackLevel")]
	private static extern int AutoAdjustBlackLevel(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool enable);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisGetGain")]
	private static extern int GetGain(IntPtr handle, [MarshalAs(UnmanagedType.I1)] bool preview, ref int gain, ref int offset);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisSetGain")]
	private static extern int SetGain(IntPtr handle, bool preview, int gain, int offset);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisGuidePort")]
	private static extern int SetGuidePort(IntPtr handle, int value);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisGuide")]
	private static extern int Guide(IntPtr handle, int direction);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisPulseGuide")]
	private static extern int PulseGuide(IntPtr handle, int direction, int duration);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisStopGuiding")]
	private static extern int StopGuiding(IntPtr handle);

	/// <summary>
	/// CharSet.Ansi together with LPStr sends the path as a null-terminated single-byte string.
	/// Characters outside the current ANSI code page cannot be represented.
	/// </summary>
	[DllImport("ArtemisHsc.dll", CharSet = CharSet.Ansi, EntryPoint = "ArtemisSetErrorDir")]
	[return: MarshalAs(UnmanagedType.I4)]
	private static extern int SetErrorDir([MarshalAs(UnmanagedType.LPStr)] string path);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisSetAllowMessageBoxes")]
	private static extern int SetAllowMessageBoxes([MarshalAs(UnmanagedType.I1)] bool allow);

	[DllImport("ArtemisHsc.dll", EntryPoint = "ArtemisStopKillsAllDownloads")]
	private static extern int SetStopKillsAllDownloads([MarshalAs(UnmanagedType.I1)] bool value);
}
