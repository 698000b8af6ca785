/*
 * Gives one camera's model-specific settings as a single object, with each setting wrapped in an
 * option object tied to a numeric option ID and the shared Artemis DLL interface. The constructor
 * builds every wrapper before a camera handle exists, and SetHandle later hands the same handle to
 * each one, so the wrappers are usable only after that second step. Gain and Offset are not read
 * from the DLL by this class. They are recomputed from the three gain/offset presets and the
 * preset mode whenever any of those change. The DORVILIA and QSI members are always empty
 * placeholders here.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// Inherits listener bookkeeping from BaseListener, which the constructor uses through
    /// AddListen to react to preset and mode changes.
    /// </summary>
    public class CameraSpecificOptions : BaseListener, ICameraSpecificOptions
    {
        #region ID_

        /// <summary>
        /// Option IDs passed to the wrapper constructors; the numbers have gaps (no 19, then 50,
        /// 61–63, 70, 88, 93, 100–103, 200–201), so they are identifiers rather than array indices,
        /// and several declared here are never used to build a wrapper in this class.
        /// </summary>
        public const ushort ID_GOPresetMode = 1;
        public const ushort ID_GOPresetLow = 2;
        public const ushort ID_GOPresetMed = 3;
        public const ushort ID_GOPresetHigh = 4;
        public const ushort ID_GOCustomGain = 5;
        public const ushort ID_GOCustomOffset = 6;
        public const ushort ID_GOPresetClear = 7;
        public const ushort ID_DigitalGain = 8;
        public const ushort ID_OBCorrection = 9;
        public const ushort ID_PowerSaveModeIdle = 10;
        public const ushort ID_PowerSaveModeExposure = 11;
        public const ushort ID_EvenIllumination = 12;
        public const ushort ID_PadData = 13;
        public const ushort ID_ExposureSpeed = 14;
        public const ushort ID_BitSendMode = 15;
        public const ushort ID_PowerSaveDuringLongExposure = 16;
        public const ushort ID_WindowHeater = 17;
        public const ushort ID_HDRMode = 18;
        public const ushort ID_ReadoutModeTE = 20;
        public const ushort ID_SensorTemp = 50;
        public const ushort ID_SonyIMXA3V3SupplyMode = 61;
        public const ushort ID_SonyIMXA3V3StartExposureDelay = 62;
        public const ushort ID_SonyIMXA3V3EndExposureDelay = 63;
        public const ushort ID_SonyIMXSensorIsPowered = 70;
        public const ushort ID_E2VOffsetADC1 = 88;
        public const ushort ID_E2VGainADC1 = 93;
        public const ushort ID_DebugIOLine0 = 100;
        public const ushort ID_DebugIOLine1 = 101;
        public const ushort ID_DebugIOLine2 = 102;
        public const ushort ID_DebugIOLine3 = 103;
        public const ushort ID_FX3Version = 200;
        public const ushort ID_FPGAVersion = 201;

        #endregion

        #region Private Fields

        private readonly CameraSpecificOptionVersion fx3Version;
        private readonly CameraSpecificOptionVersion fpgaVersion;
        private readonly CameraSpecificOptionGainOffsetPreset goPresetLow;
        private readonly CameraSpecificOptionGainOffsetPreset goPresetMed;
        private readonly CameraSpecificOptionGainOffsetPreset goPresetHigh;
        private readonly CameraSpecificOptionSettableUShort goPresetMode;
        private readonly CameraSpecificOptionUShortRange customGain;
        private readonly CameraSpecificOptionUShortRange customOffset;
        /// <summary>
        /// Backs the Alternative property but is built with ID_OBCorrection, so reads and writes of
        /// Alternative go to that option ID.
        /// </summary>
        private readonly CameraSpecificOptionBool alternative;
        /// <summary>
        /// Not tied to any option ID; AssertGainAndOffset writes these, and callers observe them
        /// through the Gain and Offset properties.
        /// </summary>
        private readonly SmartHandler<ushort?> gain;
        private readonly SmartHandler<ushort?> offset;
        private readonly CameraSpecificOptionBool evenIllumination;
        private readonly CameraSpecificOptionBool padData;
        private readonly CameraSpecificOptionSettableUShort exposureSpeed;
        /// <summary>
        /// Holds the raw option value converted to the enum by the lambda given in the constructor.
        /// </summary>
        private readonly CameraSpecificOption<CameraSpecificOptionsBitSendMode> bitSendMode; 
        private readonly CameraSpecificOptionBool powerSaveDuringLongExposure;
        /// <summary>
        /// Unlike the other options, this one has a dedicated public refresh entry point,
        /// RefreshSensorTemp.
        /// </summary>
        private readonly CameraSpecificOptionUShort sensorTemp;

        private readonly CameraSpecificOptionBool windowHeater;
        private readonly CameraSpecificOption<CameraSpecificOptionsHDRMode> hdrMode;
        private readonly CameraSpecificOptionsDebugIOLine debugIOLine0;
        private readonly CameraSpecificOptionsDebugIOLine debugIOLine1;
        private readonly CameraSpecificOptionsDebugIOLine debugIOLine2;
        private readonly CameraSpecificOptionsDebugIOLine debugIOLine3;
        private readonly CameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> sonyIMXA3V3SupplyMode; 
        private readonly CameraSpecificOptionUShortRange sonyIMXA3V3StartExposureDelay;
        private readonly CameraSpecificOptionUShortRange sonyIMXA3V3EndExposureDelay;
        private readonly CameraSpecificOptionBool sonyIMXSensorIsPowered;
        private readonly CameraSpecificOptionBool e2vGainADC1;
        private readonly CameraSpecificOptionUShortRange e2vOffsetADC1;
        /// <summary>
        /// Built with ID_ReadoutModeTE and exposed through the narrower
        /// ICameraSpecificOptionSettableUShort interface as E2VReadoutMode.
        /// </summary>
        private readonly CameraSpecificOptionSettableUShortRange e2vReadoutMode;

        #endregion

        /// <summary>
        /// Every wrapper receives the same artemisDLL instance but no handle; the connection to a
        /// particular camera comes later through SetHandle.
        /// </summary>
        public CameraSpecificOptions(IArtemisDLL artemisDLL)
        {
            fx3Version = new CameraSpecificOptionVersion(ID_FX3Version, artemisDLL);
            fpgaVersion = new CameraSpecificOptionVersion(ID_FPGAVersion, artemisDLL);
            goPresetLow = new CameraSpecificOptionGainOffsetPreset(ID_GOPresetLow, artemisDLL);
            goPresetMed = new CameraSpecificOptionGainOffsetPreset(ID_GOPresetMed, artemisDLL);
            goPresetHigh = new CameraSpecificOptionGainOffsetPreset(ID_GOPresetHigh, artemisDLL);
            goPresetMode = new CameraSpecificOptionSettableUShort(ID_GOPresetMode, artemisDLL);
            customGain = new CameraSpecificOptionUShortRange(ID_GOCustomGain, artemisDLL);
            customOffset = new CameraSpecificOptionUShortRange(ID_GOCustomOffset, artemisDLL);
            alternative = new CameraSpecificOptionBool(ID_OBCorrection, artemisDLL);
            // Plain handlers with no DLL binding, because their values are derived rather than
            // read from the camera.
            gain = new SmartHandler<ushort?>();
            offset = new SmartHandler<ushort?>();
            evenIllumination = new CameraSpecificOptionBool(ID_EvenIllumination, artemisDLL);
            padData = new CameraSpecificOptionBool(ID_PadData, artemisDLL);
            exposureSpeed = new CameraSpecificOptionSettableUShort(ID_ExposureSpeed, artemisDLL);
            // The converter is a bare cast from the raw ushort, which C# does not range-check, so
            // a value with no matching enum member still yields an (unnamed) enum value.
            bitSendMode = new CameraSpecificOption<CameraSpecificOptionsBitSendMode>(ID_BitSendMode, artemisDLL,
                                                                                     (u) => (CameraSpecificOptionsBitSendMode) u);
            powerSaveDuringLongExposure = new CameraSpecificOptionBool(ID_PowerSaveDuringLongExposure, artemisDLL);
            sensorTemp = new CameraSpecificOptionUShort(ID_SensorTemp, artemisDLL);
            windowHeater = new CameraSpecificOptionBool(ID_WindowHeater, artemisDLL);
            hdrMode = new CameraSpecificOption<CameraSpecificOptionsHDRMode>(ID_HDRMode, artemisDLL,
                                                                             (u) => (CameraSpecificOptionsHDRMode) u);
            debugIOLine0 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine0, artemisDLL);
            debugIOLine1 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine1, artemisDLL);
            debugIOLine2 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine2, artemisDLL);
            debugIOLine3 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine3, artemisDLL);
            sonyIMXA3V3SupplyMode = new CameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode>(
                ID_SonyIMXA3V3SupplyMode, artemisDLL, (m) => (CameraSpecificOptionsSonyIMXA3V3SupplyMode) m);
            sonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRange(ID_SonyIMXA3V3StartExposureDelay, artemisDLL);
            sonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRange(ID_SonyIMXA3V3EndExposureDelay, artemisDLL);
            sonyIMXSensorIsPowered = new CameraSpecificOptionBool(ID_SonyIMXSensorIsPowered, artemisDLL);
            e2vGainADC1 = new CameraSpecificOptionBool(ID_E2VGainADC1, artemisDLL);
            e2vOffsetADC1 = new CameraSpecificOptionUShortRange(ID_E2VOffsetADC1, artemisDLL);
            e2vReadoutMode = new CameraSpecificOptionSettableUShortRange(ID_ReadoutModeTE, artemisDLL);
            
            // These members have no real backing in this class; they get the same empty
            // implementations used by CameraSpecificOptionsEmpty.
            QSILEDIndicator = new CameraSpecificOptionBoolEmpty();
            DORVILIASound = new CameraSpecificOptionBoolEmpty();
            DORVILIAFanMode = new CameraSpecificOptionEmpty<DORVILIA_FanMode>();
            DORVILIAGainMode = new CameraSpecificOptionEmpty<DORVILIA_GainMode>();
            DORVILIACustomGain = new CameraSpecificOptionUShortRangeEmpty();
            DORVILIACustomOffset = new CameraSpecificOptionUShortRangeEmpty();
            DORVILIAShutterPriority = new CameraSpecificOptionEmpty<DORVILIA_ShutterPriority>();
            DORVILIAAntiBloom = new CameraSpecificOptionEmpty<DORVILIA_AntiBloom>();
            DORVILIAPreExposureFlush = new CameraSpecificOptionEmpty<DORVILIA_PreExposureFlush>();
            DORVILIAReadoutSpeed = new CameraSpecificOptionEmpty<DORVILIA_ReadoutSpeed>();
            DORVILIAEnablePixelMasking = new CameraSpecificOptionBoolEmpty();
            DORVILIAPixelMasks = new CameraSpecificOptionEmpty<DORVILIAPixelMasks>();

            // Must run after the preset and mode fields are assigned, since the
            // GOPresetLow/Med/High and GOPresetMode getters return those fields and would return
            // null earlier; each change on a preset's Gain or Offset, or on the mode's Value,
            // recomputes both derived values.
            this.AddListen(GOPresetLow.Gain, AssertGainAndOffset);
            this.AddListen(GOPresetLow.Offset, AssertGainAndOffset);
            this.AddListen(GOPresetMed.Gain, AssertGainAndOffset);
            this.AddListen(GOPresetMed.Offset, AssertGainAndOffset);
            this.AddListen(GOPresetHigh.Gain, AssertGainAndOffset);
            this.AddListen(GOPresetHigh.Offset, AssertGainAndOffset);
            this.AddListen(GOPresetMode.Value, AssertGainAndOffset);
            // Seeds Gain and Offset once so they hold a computed value before any listened-to
            // value changes.
            AssertGainAndOffset();
        }
        
        /// <summary>
        /// Connects every wrapper to the camera handle; only GOPresetMode, ExposureSpeed and the
        /// readout-mode option also take a list of strings from dict, looked up by their own option
        /// ID.
        /// </summary>
        public void SetHandle(IntPtr handle, System.Collections.Generic.Dictionary<ushort, SimpleArray<string>> dict)
        {
            fx3Version.SetHandle(handle);
            fpgaVersion.SetHandle(handle);
            goPresetLow.SetHandle(handle);
            goPresetMed.SetHandle(handle);
            goPresetHigh.SetHandle(handle);
            // The Dictionary indexer throws KeyNotFoundException if dict lacks this ID, and the
            // same holds for ID_ExposureSpeed and ID_ReadoutModeTE below, so the caller must
            // supply all three keys.
            goPresetMode.SetHandle(handle, dict[ID_GOPresetMode]);
            customGain.SetHandle(handle);
            customOffset.SetHandle(handle);
            alternative.SetHandle(handle);
            evenIllumination.SetHandle(handle);
            padData.SetHandle(handle);
            exposureSpeed.SetHandle(handle, dict[ID_ExposureSpeed]);
            bitSendMode.SetHandle(handle);
            powerSaveDuringLongExposure.SetHandle(handle);
            sensorTemp.SetHandle(handle);
            windowHeater.SetHandle(handle);
            hdrMode.SetHandle(handle);
            debugIOLine0.SetHandle(handle);
            debugIOLine1.SetHandle(handle);
            debugIOLine2.SetHandle(handle);
            debugIOLine3.SetHandle(handle);
            sonyIMXA3V3SupplyMode.SetHandle(handle);
            sonyIMXA3V3StartExposureDelay.SetHandle(handle);
            sonyIMXA3V3EndExposureDelay.SetHandle(handle);
            sonyIMXSensorIsPowered.SetHandle(handle);
            e2vGainADC1.SetHandle(handle);
            e2vOffsetADC1.SetHandle(handle);
            e2vReadoutMode.SetHandle(handle, dict[ID_ReadoutModeTE]);
        }

        /// <summary>
        /// Recomputes both derived values through ICameraSpecificOptionsExtender, passing this
        /// whole object so the calculation can read the presets and the mode; both are always
        /// reassigned together, even when only one input changed.
        /// </summary>
        private void AssertGainAndOffset()
        {
            gain.Value = ICameraSpecificOptionsExtender.Gain(this);
            offset.Value = ICameraSpecificOptionsExtender.Offset(this);
        }

        /// <summary>
        /// Asks the sensor temperature wrapper to re-read its value, for callers that poll
        /// temperature instead of relying on a one-time read.
        /// </summary>
        public void RefreshSensorTemp()
        {
            sensorTemp.RefreshValue();
        }
        
        #region ICameraSpecificOptions Members

        /// <summary>
        /// Each property below returns the same wrapper instance created in the constructor for the
        /// object's lifetime, so a caller may keep the reference and subscribe to it.
        /// </summary>
        public ICameraSpecificOptionVersion FX3Version
        {
            get { return fx3Version; }
        }

        public ICameraSpecificOptionVersion FPGAVersion
        {
            get { return fpgaVersion; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetLow
        {
            get { return goPresetLow; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetMed
        {
            get { return goPresetMed; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetHigh
        {
            get { return goPresetHigh; }
        }

        public ICameraSpecificOptionSettableUShort GOPresetMode
        {
            get { return goPresetMode; }
        }

        public ICameraSpecificOptionUShortRange CustomGain
        {
            get { return customGain; }
        }

        public ICameraSpecificOptionUShortRange CustomOffset
        {
            get { return customOffset; }
        }

        public ICameraSpecificOptionBool Alternative
        {
            get { return alternative; }
        }

        /// <summary>
        /// Holds the derived value kept current by AssertGainAndOffset, not a DLL option; its value
        /// changes when a preset's gain or offset, or the preset mode, changes.
        /// </summary>
        public ISmartHandler<ushort?> Gain
        {
            get { return gain; }
        }

        public ISmartHandler<ushort?> Offset
        {
            get { return offset; }
        }

        public ICameraSpecificOptionBool EvenIllumination
        {
            get { return evenIllumination; }
        }

        public ICameraSpecificOptionBool PadData
        {
            get { return padData; }
        }

        public ICameraSpecificOptionSettableUShort ExposureSpeed
        {
            get { return exposureSpeed; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode
        {
            get { return bitSendMode; }
        }

        public ICameraSpecificOptionBool PowerSaveDuringLongExposure
        {
            get { return powerSaveDuringLongExposure; }
        }

        public ICameraSpecificOptionUShort SensorTemp
        {
            get { return sensorTemp; }
        }

        public ICameraSpecificOptionBool WindowHeater
        {
            get { return windowHeater; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsHDRMode> HDRMode
        {
            get { return hdrMode; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine0
        {
            get { return debugIOLine0; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine1
        {
            get { return debugIOLine1; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine2
        {
            get { return debugIOLine2; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine3
        {
            get { return debugIOLine3; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
        {
            get { return sonyIMXA3V3SupplyMode; }
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay
        {
            get { return sonyIMXA3V3StartExposureDelay; }
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay
        {
            get { return sonyIMXA3V3EndExposureDelay; }
        }

        public ICameraSpecificOptionBool SonyIMXSensorIsPowered
        {
            get { return sonyIMXSensorIsPowered; }
        }

        public ICameraSpecificOptionBool E2VGainADC1
        {
            get { return e2vGainADC1; }
        }

        public ICameraSpecificOptionUShortRange E2VOffsetADC1
        {
            get { return e2vOffsetADC1; }
        }

        public ICameraSpecificOptionSettableUShort E2VReadoutMode
        {
            get { return e2vReadoutMode; }
        }

        public ISmartAction SendValues { get; private set; }

        #region DORVILIA

        /// <summary>
        /// Auto-properties set to empty implementations in the constructor; this class never binds
        /// them to the DLL.
        /// </summary>
        public ICameraSpecificOptionBool QSILEDIndicator { get; private set; }
        public ICameraSpecificOptionBool DORVILIASound { get; private set; }
        public ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode { get; private set; }
        public ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode { get; private set; }
        public ICameraSpecificOptionUShortRange DORVILIACustomGain { get; private set; }
        public ICameraSpecificOptionUShortRange DORVILIACustomOffset { get; private set; }
        public ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority { get; private set; }
        public ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom { get; private set; }
        public ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush { get; private set; }
        public ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed { get; private set; }
        public ICameraSpecificOptionBool DORVILIAEnablePixelMasking { get; private set; }
        public ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks { get; private set; }

        #endregion

        #endregion
    }
}
