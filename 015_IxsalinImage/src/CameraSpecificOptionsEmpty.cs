/*
 * Supplies a placeholder set of camera-specific options for use when no real camera options are
 * available. Most option properties are filled once in the constructor with empty implementations
 * of the matching interface. A few properties, such as Gain, Offset, the debug IO lines and
 * SendValues, instead return shared empty objects on every read. A process-wide instance is
 * available through the static Empty property, and each instance also carries its own settable
 * AddPadding flag.
 */
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// Implements the same interface as CameraSpecificOptions but has no DLL, handle or listeners,
    /// so it has no SetHandle step and its values are never derived from presets.
    /// </summary>
    public class CameraSpecificOptionsEmpty : ICameraSpecificOptions
    {
        /// <summary>
        /// Returns the one shared instance created by the static field initializer, so every caller
        /// that uses Empty gets the same object and the same AddPadding handler.
        /// </summary>
        public static ICameraSpecificOptions Empty { get { return empty; } }

        /// <summary>
        /// Creates a separate empty object for each option rather than sharing them, so two
        /// properties such as FX3Version and FPGAVersion are distinct instances.
        /// </summary>
        public CameraSpecificOptionsEmpty()
        {
            FX3Version = new CameraSpecificOptionVersionEmpty();
            FPGAVersion = new CameraSpecificOptionVersionEmpty();
            GOPresetLow = new CameraSpecificOptionGainOffsetPresetEmpty();
            GOPresetMed = new CameraSpecificOptionGainOffsetPresetEmpty();
            GOPresetHigh = new CameraSpecificOptionGainOffsetPresetEmpty();
            GOPresetMode = new CameraSpecificOptionSettableUShortEmpty();
            CustomGain = new CameraSpecificOptionUShortRangeEmpty();
            CustomOffset = new CameraSpecificOptionUShortRangeEmpty();
            Alternative = new CameraSpecificOptionBoolEmpty();
            EvenIllumination = new CameraSpecificOptionBoolEmpty();
            PadData = new CameraSpecificOptionBoolEmpty();
            ExposureSpeed = new CameraSpecificOptionSettableUShortEmpty();
            BitSendMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsBitSendMode>();
            PowerSaveDuringLongExposure = new CameraSpecificOptionBoolEmpty();
            SensorTemp = new CameraSpecificOptionUShortEmpty();
            WindowHeater = new CameraSpecificOptionBoolEmpty();
            HDRMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsHDRMode>();
            SonyIMXA3V3SupplyMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsSonyIMXA3V3SupplyMode>();
            SonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRangeEmpty();
            SonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRangeEmpty();
            SonyIMXSensorIsPowered = new CameraSpecificOptionBoolEmpty();
            E2VGainADC1 = new CameraSpecificOptionBoolEmpty();
            E2VOffsetADC1 = new CameraSpecificOptionUShortRangeEmpty();
            E2VReadoutMode = new CameraSpecificOptionSettableUShortEmpty();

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

            // The only real handler here; a value set through AddPadding is stored on this
            // instance and seen by later readers of the same instance.
            ixsalinHorizonAddPadding = new SmartHandler<bool>();
        }

        #region ICameraSpecificOptions Members

        public ICameraSpecificOptionVersion FX3Version { get; private set; }

        public ICameraSpecificOptionVersion FPGAVersion { get; private set; }

        public ICameraSpecificOptionGainOffsetPreset GOPresetLow { get; private set; }

        public ICameraSpecificOptionGainOffsetPreset GOPresetMed { get; private set; }

        public ICameraSpecificOptionGainOffsetPreset GOPresetHigh { get; private set; }

        public ICameraSpecificOptionSettableUShort GOPresetMode { get; private set; }

        public ICameraSpecificOptionUShortRange CustomGain { get; private set; }

        public ICameraSpecificOptionUShortRange CustomOffset { get; private set; }

        public ICameraSpecificOptionBool Alternative { get; private set; }
        /// <summary>
        /// Built anew from SmartHandler.Empty on each read, unlike the auto-properties, which keep
        /// their constructor-assigned object.
        /// </summary>
        public ISmartHandler<ushort?> Gain { get { return Core.SmartHandler.Empty<ushort?>(); } }
        public ISmartHandler<ushort?> Offset { get { return Core.SmartHandler.Empty<ushort?>(); } }

        public ICameraSpecificOptionBool EvenIllumination { get; private set; }

        public ICameraSpecificOptionBool PadData { get; private set; }

        public ICameraSpecificOptionSettableUShort ExposureSpeed { get; private set; }

        public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode { get; private set; }

        public ICameraSpecificOptionBool PowerSaveDuringLongExposure { get; private set; }

        public ICameraSpecificOptionUShort SensorTemp { get; private set; }

        public ICameraSpecificOptionBool WindowHeater { get; private set; }

        public ICameraSpecificOption<CameraSpecificOptionsHDRMode> HDRMode { get; private set; }

        /// <summary>
        /// All four debug IO lines return the same shared
        /// CameraSpecificOptionsDebugIOLineEmpty.Empty object.
        /// </summary>
        public ICameraSpecificOptionsDebugIOLine DebugIOLine0 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine1 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine2 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine3 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

        public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode { get; private set; }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay { get; private set; }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay { get; private set; }

        public ICameraSpecificOptionBool SonyIMXSensorIsPowered { get; private set; }

        public ICameraSpecificOptionBool E2VGainADC1 { get; private set; }

        public ICameraSpecificOptionUShortRange E2VOffsetADC1 { get; private set; }

        /// <summary>
        /// Has only a getter, so it can be assigned only in the constructor.
        /// </summary>
        public ICameraSpecificOptionSettableUShort E2VReadoutMode { get; }

        /// <summary>
        /// Exposes the private handler through ISetableSmartHandler, so callers can change the
        /// padding flag even though every other member is inert.
        /// </summary>
        public ISetableSmartHandler<bool> AddPadding { get { return ixsalinHorizonAddPadding; } }

        public ISmartAction SendValues { get { return SmartAction.Empty; } }

        #region DORVILIA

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

        /// <summary>
        /// Built when the class is first initialized; the constructor it runs uses no static state,
        /// so placing this field after the other members causes no ordering problem.
        /// </summary>
        private static ICameraSpecificOptions empty = new CameraSpecificOptionsEmpty();

        private readonly SmartHandler<bool> ixsalinHorizonAddPadding;
    }
}
