/*
 * Adapts the IQSIDLL camera API to ICameraSpecificOptions. Each supported option wraps a setter
 * and a getter from the DLL plus a capability source, which is either a DLL query or a constant
 * true. Interface members this camera lacks are filled with Empty placeholders, created in the
 * constructor or returned by the getter. The wrappers get the camera handle only in SetHandle, and
 * the gain and offset ranges are read there too. SetHandle therefore has to follow construction
 * before the options are used.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image {

	public class DORVILIACameraSpecificOptions : ICameraSpecificOptions {
		private IQSIDLL dll;
		/// <summary>
		/// Plain local flag exposed as AddPadding; nothing in this class sends it to the DLL.
		/// </summary>
		private SmartHandler<bool> ixsalinHorizonAddPadding;

		private DORVILIACameraSpecificOptionBool dorviliaLEDIndicator;
		private DORVILIACameraSpecificOptionBool dorviliaSound;
		private DORVILIACameraSpecificOption<DORVILIA_FanMode> dorviliaFanMode;
		private DORVILIACameraSpecificOption<DORVILIA_GainMode> dorviliaGainMode;
		private DORVILIACameraSpecificOption<DORVILIA_ShutterPriority> dorviliaShutterPriority;
		private DORVILIACameraSpecificOption<DORVILIA_AntiBloom> dorviliaAntiBloom;
		private DORVILIACameraSpecificOption<DORVILIA_PreExposureFlush> dorviliaPreExposureFlush;
		private DORVILIACameraSpecificOption<DORVILIA_ReadoutSpeed> dorviliaReadoutSpeed;
		private DORVILIACameraSpecificOptionBool dorviliaEnablePixelMasking;
		private DORVILIACameraSpecificOption<DORVILIAPixelMasks> dorviliaPixelMasks;
		private DORVILIACameraSpecificOptionUShortRange dorviliaCustomGain;
		private DORVILIACameraSpecificOptionUShortRange dorviliaCustomOffset;
		private DORVILIACameraSpecificOptionVersion dorviliaFX3Version;
		private DORVILIACameraSpecificOptionVersion dorviliaFPGAVersion;
		/// <summary>
		/// A second gain/offset pair over the same DLL calls as dorviliaCustomGain and
		/// dorviliaCustomOffset. In SetHandle these get fixed ranges rather than the ranges the
		/// camera reports. They are the ones exposed as CustomGain and CustomOffset.
		/// </summary>
		private DORVILIACameraSpecificOptionUShortRange customGain;
		private DORVILIACameraSpecificOptionUShortRange customOffset;
		private DORVILIACameraSpecificOptionBool dorviliaWindowHeater;

		public DORVILIACameraSpecificOptions(IQSIDLL dll) {
			this.dll = dll;
			dorviliaLEDIndicator = new DORVILIACameraSpecificOptionBool(
				dll.SetLEDEnabled,
				dll.GetLEDEnabled,
				dll.GetCanSetLEDEnabled);
			dorviliaSound = new DORVILIACameraSpecificOptionBool (
				dll.SetSoundEnabled,
				dll.GetSoundEnabled,
				dll.GetCanSetSoundEnabled);
			dorviliaFanMode = new DORVILIACameraSpecificOption<DORVILIA_FanMode> (
				dll.SetFanMode,
				dll.GetFanMode,
				dll.GetCanSetFanMode);
			// Gain mode uses HasCustomGain as its capability check, unlike the GetCanSet queries
			// used by most of the other options.
			dorviliaGainMode = new DORVILIACameraSpecificOption<DORVILIA_GainMode> (
				dll.SetGainMode,
				dll.GetGainMode,
				dll.HasCustomGain);

			dorviliaShutterPriority = new DORVILIACameraSpecificOption<DORVILIA_ShutterPriority> (
				dll.SetShutterPriority,
				dll.GetShutterPriority,
				dll.GetCanSetShutterPriorityEx);
			dorviliaAntiBloom = new DORVILIACameraSpecificOption<DORVILIA_AntiBloom> (
				dll.SetAntiBlooming,
				dll.GetAntiBlooming,
				dll.GetCanSetAntiBlooming);
			dorviliaPreExposureFlush = new DORVILIACameraSpecificOption<DORVILIA_PreExposureFlush> (
				dll.SetPreExposureFlush,
				dll.GetPreExposureFlush,
				dll.GetCanSetPreExposureFlush);

			dorviliaReadoutSpeed = new DORVILIACameraSpecificOption<DORVILIA_ReadoutSpeed> (
				dll.SetReadoutSpeed,
				dll.GetReadoutSpeed,
				dll.GetCanSetReadoutSpeed);
			// Pixel masking and pixel masks are always reported as available, with a constant true
			// instead of a DLL query.
			dorviliaEnablePixelMasking = new DORVILIACameraSpecificOptionBool (
				dll.SetMaskPixels,
				dll.GetMaskPixels,
				true);
			dorviliaPixelMasks = new DORVILIACameraSpecificOption<DORVILIAPixelMasks> (
				dll.SetPixelMaskEx,
				dll.GetPixelMaskEx,
				true);
			// No capability source is passed; the range arrives with the handle in SetHandle.
			dorviliaCustomGain = new DORVILIACameraSpecificOptionUShortRange (
				dll.SetGain,
				dll.GetGain);
			dorviliaCustomOffset = new DORVILIACameraSpecificOptionUShortRange (
				dll.SetOffset,
				dll.GetOffset);
			dorviliaWindowHeater = new DORVILIACameraSpecificOptionBool (
				dll.SetDewHeaterOn,
				dll.GetDewHeaterOn,
				dll.HasDewHeater);

			// Both firmware versions are read-only and share one capability query,
			// GetHasFX3FPGAFirmwareVersion.
			dorviliaFX3Version = new DORVILIACameraSpecificOptionVersion (
				dll.GetFX3FirmwareVersion,
				dll.GetHasFX3FPGAFirmwareVersion);
			dorviliaFPGAVersion = new DORVILIACameraSpecificOptionVersion (
				dll.GetFPGAFirmwareVersion,
				dll.GetHasFX3FPGAFirmwareVersion);
			// Features this camera does not offer get Empty placeholders, so these interface
			// members return an object rather than null.
			GOPresetLow = new CameraSpecificOptionGainOffsetPresetEmpty ();
			GOPresetMed = new CameraSpecificOptionGainOffsetPresetEmpty ();
			GOPresetHigh = new CameraSpecificOptionGainOffsetPresetEmpty ();
			GOPresetMode = new CameraSpecificOptionSettableUShortEmpty ();
			EvenIllumination = new CameraSpecificOptionBoolEmpty ();
			PadData = new CameraSpecificOptionBoolEmpty ();
			ExposureSpeed = new CameraSpecificOptionSettableUShortEmpty ();
			BitSendMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsBitSendMode> ();
			PowerSaveDuringLongExposure = new CameraSpecificOptionBoolEmpty ();
			customGain = new DORVILIACameraSpecificOptionUShortRange (
				dll.SetGain,
				dll.GetGain);
			customOffset = new DORVILIACameraSpecificOptionUShortRange (
				dll.SetOffset,
				dll.GetOffset);
			Alternative = new CameraSpecificOptionBoolEmpty (); 
			SensorTemp = new CameraSpecificOptionUShortEmpty ();
			HDRMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsHDRMode> ();
			SonyIMXA3V3SupplyMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsSonyIMXA3V3SupplyMode> ();
			SonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRangeEmpty ();
			SonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRangeEmpty ();
			SonyIMXSensorIsPowered = new CameraSpecificOptionBoolEmpty ();
			E2VGainADC1 = new CameraSpecificOptionBoolEmpty ();
			E2VOffsetADC1 = new CameraSpecificOptionUShortRangeEmpty ();
			E2VReadoutMode = new CameraSpecificOptionSettableUShortEmpty ();
			E2VOverrideWavePeriod = new CameraSpecificOptionUShortRangeEmpty ();
			E2VOverrideVoltageReg = new CameraSpecificOptionUShortRangeEmpty ();
			E2VOverrideWaveEn = new CameraSpecificOptionUShortRangeEmpty ();
			ixsalinHorizonAddPadding = new SmartHandler<bool> ();
		}

		/// <summary>
		/// Binds each DLL-backed wrapper to the camera handle. The camera-reported gain and offset
		/// ranges are fetched only when HasCustomGain reports true. Otherwise dorviliaCustomGain
		/// and dorviliaCustomOffset never receive a handle.
		/// </summary>
		public void SetHandle(UInt32 handle) {
			dorviliaLEDIndicator.SetHandle (handle);
			dorviliaSound.SetHandle (handle);
			dorviliaFanMode.SetHandle (handle);
			dorviliaGainMode.SetHandle (handle);
			dorviliaShutterPriority.SetHandle (handle);
			dorviliaAntiBloom.SetHandle (handle);
			dorviliaPreExposureFlush.SetHandle (handle);
			dorviliaReadoutSpeed.SetHandle (handle);
			dorviliaEnablePixelMasking.SetHandle (handle);
			dorviliaPixelMasks.SetHandle (handle);
			dorviliaWindowHeater.SetHandle (handle);

			bool hasCustomGain;
			// The branch below depends only on the out value.
			dll.HasCustomGain (handle, out hasCustomGain);
			if (hasCustomGain) {
				UInt16 minGain, maxGain;
				dll.GetGainRange (handle, out minGain, out maxGain);
				dorviliaCustomGain.SetHandle (handle, minGain, maxGain);
				UInt16 minOffset, maxOffset;
				dll.GetOffsetRange (handle, out minOffset, out maxOffset);
				dorviliaCustomOffset.SetHandle (handle, minOffset, maxOffset);
			}


			dorviliaFX3Version.SetHandle (handle);
			dorviliaFPGAVersion.SetHandle (handle);

			// Fixed ranges: gain 0 to 420 and offset 0 to 0xfff (4095). They apply whether or not
			// the camera reports custom gain.
			customGain.SetHandle (handle, 0, 420);
			customOffset.SetHandle (handle, 0, 0xfff);
		}
		#region ICameraSpecificOptions implementation
		/// <summary>
		/// Each DLL-backed property returns the wrapper built in the constructor, so callers see
		/// the same object before and after SetHandle.
		/// </summary>
		public ICameraSpecificOptionBool QSILEDIndicator { get { 
				return dorviliaLEDIndicator; } }
		public ICameraSpecificOptionBool DORVILIASound { get { 
				return dorviliaSound; } }
		public ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode { get { 
				return dorviliaFanMode; } }
		public ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode { get { 
				return dorviliaGainMode; } }
		public ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority { get { 
				return dorviliaShutterPriority; } }
		public ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom { get { 
				return dorviliaAntiBloom; } }
		public ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush { get { 
				return dorviliaPreExposureFlush; } }
		public ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed { get { 
				return dorviliaReadoutSpeed; } }
		public ICameraSpecificOptionBool DORVILIAEnablePixelMasking { get { 
				return dorviliaEnablePixelMasking; } }
		/// <summary>
		/// These return the wrappers with camera-reported ranges, which are separate objects from
		/// CustomGain and CustomOffset below.
		/// </summary>
		public ICameraSpecificOptionUShortRange DORVILIACustomGain { get { 
				return dorviliaCustomGain; } }
		public ICameraSpecificOptionUShortRange DORVILIACustomOffset { get { 
				return dorviliaCustomOffset; } }
		public ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks { get { 
				return dorviliaPixelMasks; } }
		/// <summary>
		/// Backed by the dew-heater calls. CoolingControlVM reads and writes this as its window
		/// heater when given this object.
		/// </summary>
		public ICameraSpecificOptionBool WindowHeater { get { 
				return dorviliaWindowHeater; } }
		public ICameraSpecificOptionVersion FX3Version { get { 
				return dorviliaFX3Version; } }
		public ICameraSpecificOptionVersion FPGAVersion { get { 
				return dorviliaFPGAVersion; } }

		/// <summary>
		/// Set once in the constructor to Empty placeholders.
		/// </summary>
		public ICameraSpecificOptionGainOffsetPreset GOPresetLow { get; private set;}
		public ICameraSpecificOptionGainOffsetPreset GOPresetMed { get; private set;}
		public ICameraSpecificOptionGainOffsetPreset GOPresetHigh { get; private set;}
		public ICameraSpecificOptionSettableUShort GOPresetMode { get; private set; }
		public ICameraSpecificOptionUShortRange CustomGain { get { 
				return customGain; } }
		public ICameraSpecificOptionUShortRange CustomOffset { get { 
				return customOffset; } }
		public ICameraSpecificOptionBool Alternative { get; private set; }
		public ICameraSpecificOptionBool EvenIllumination { get; private set; }
		public ICameraSpecificOptionBool PadData { get; private set; }
		public ICameraSpecificOptionSettableUShort ExposureSpeed { get; private set; }
		public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode { get; private set; }
		public ICameraSpecificOptionBool PowerSaveDuringLongExposure { get; private set; }
		public ICameraSpecificOptionUShort SensorTemp { get; private set; }
		public ICameraSpecificOption<CameraSpecificOptionsHDRMode> HDRMode { get; private set; }
		/// <summary>
		/// Gain and Offset are not bound to the DLL here. Each read calls
		/// SmartHandler.Empty&lt;ushort?&gt;().
		/// </summary>
		public ISmartHandler<ushort?> Gain {
			get { return SmartHandler.Empty<ushort?>(); }
		}
		public ISmartHandler<ushort?> Offset {
			get { return SmartHandler.Empty<ushort?>(); }
		}
		/// <summary>
		/// All four debug IO lines return CameraSpecificOptionsDebugIOLineEmpty.Empty.
		/// </summary>
		public ICameraSpecificOptionsDebugIOLine DebugIOLine0 {
			get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
		}
		public ICameraSpecificOptionsDebugIOLine DebugIOLine1 {
			get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
		}
		public ICameraSpecificOptionsDebugIOLine DebugIOLine2 {
			get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
		}
		public ICameraSpecificOptionsDebugIOLine DebugIOLine3 {
			get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
		}
		public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode {
			get; private set;
		}
		public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay {
			get; private set;
		}
		public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay {
			get; private set;
		}
		public ICameraSpecificOptionBool SonyIMXSensorIsPowered {
			get; private set;
		}
		/// <summary>
		/// Settable, but the value is kept only in ixsalinHorizonAddPadding.
		/// </summary>
		public ISetableSmartHandler<bool> AddPadding { get { 
				return ixsalinHorizonAddPadding; } }
		/// <summary>
		/// Nothing to send for this camera, so SendValues is SmartAction.Empty.
		/// </summary>
		public ISmartAction SendValues { get { return SmartAction.Empty; } }
		public ICameraSpecificOptionBool E2VGainADC1 { get; private set; }
		public ICameraSpecificOptionUShortRange E2VOffsetADC1 { get; private set; }
		public ICameraSpecificOptionSettableUShort E2VReadoutMode {
			get; private set;
		}
		public ICameraSpecificOptionUShortRange E2VOverrideWavePeriod {
			get; private set;
		}
		public ICameraSpecificOptionUShortRange E2VOverrideVoltageReg {
			get; private set;
		}
		public ICameraSpecificOptionUShortRange E2VOverrideWaveEn {
			get; private set;
		}
		#endregion

	}
}
