/*
 * Gathers per-model camera options. Most are wrapped in a small interface that pairs a HasOption
 * flag with a value handler shaped to the option: a settable bool, a read-only ushort, a ranged
 * integer, a ushort picked from offered values, or a settable value of any type. Read HasOption
 * before using Value, since a given camera may lack the option.
 */
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptions
    {
        //firmware versions
        ICameraSpecificOptionVersion FX3Version { get; }
        ICameraSpecificOptionVersion FPGAVersion { get; }

        //gain offset..
        ICameraSpecificOptionGainOffsetPreset GOPresetLow { get; }
        ICameraSpecificOptionGainOffsetPreset GOPresetMed { get; }
        ICameraSpecificOptionGainOffsetPreset GOPresetHigh { get; }
        /// <summary>
        /// Chooses among the presets using the settable-ushort shape.
        /// </summary>
        ICameraSpecificOptionSettableUShort GOPresetMode { get; }
        /// <summary>
        /// Custom gain and offset are exposed as ranged integers.
        /// </summary>
        ICameraSpecificOptionUShortRange CustomGain { get; }
        ICameraSpecificOptionUShortRange CustomOffset { get; }

        ICameraSpecificOptionBool Alternative { get; }

        //global gain offset over rides
        ISmartHandler<ushort?> Gain { get; }
        /// <summary>
        /// Nullable ushort handlers that are read-only here and carry no HasOption flag.
        /// </summary>
        ISmartHandler<ushort?> Offset { get; }

        ICameraSpecificOptionBool EvenIllumination { get; }

        ICameraSpecificOptionBool PadData { get; }

        ICameraSpecificOptionSettableUShort ExposureSpeed { get; }
        ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode { get; }
        ICameraSpecificOptionBool PowerSaveDuringLongExposure { get; }
        /// <summary>
        /// Exposed read-only through ICameraSpecificOptionUShort, unlike the settable options
        /// around it.
        /// </summary>
        ICameraSpecificOptionUShort SensorTemp { get; }
        ICameraSpecificOptionBool WindowHeater { get; }

        ICameraSpecificOption<CameraSpecificOptionsHDRMode> HDRMode { get; }

        /// <summary>
        /// Four debug IO lines, each with its own address, value and refresh action.
        /// </summary>
        ICameraSpecificOptionsDebugIOLine DebugIOLine0 { get; }
        ICameraSpecificOptionsDebugIOLine DebugIOLine1 { get; }
        ICameraSpecificOptionsDebugIOLine DebugIOLine2 { get; }
        ICameraSpecificOptionsDebugIOLine DebugIOLine3 { get; }

        ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode { get; }
        ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay { get; }
        ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay { get; }
        ICameraSpecificOptionBool SonyIMXSensorIsPowered { get; }

        ICameraSpecificOptionBool E2VGainADC1 { get; }
        ICameraSpecificOptionUShortRange E2VOffsetADC1 { get; }
        ICameraSpecificOptionSettableUShort E2VReadoutMode { get; }

        ICameraSpecificOptionBool QSILEDIndicator { get; }
        ICameraSpecificOptionBool DORVILIASound { get; }
        ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode { get; }
        ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode { get; }
        ICameraSpecificOptionUShortRange DORVILIACustomGain { get; }
        ICameraSpecificOptionUShortRange DORVILIACustomOffset { get; }
        ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority { get; }
        ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom { get; }
        ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush { get; }
        ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed { get; }
        ICameraSpecificOptionBool DORVILIAEnablePixelMasking { get; }
        ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks { get; }
    }

    /// <summary>
    /// Generic shape: a HasOption flag plus a settable value of any type, used for the typed
    /// options above.
    /// </summary>
    public interface ICameraSpecificOption<T>
    {
        ISmartHandler<bool> HasOption { get; }
        ISetableSmartHandler<T> Value { get; }
    }

    public interface ICameraSpecificOptionBool
    {
        ISmartHandler<bool> HasOption { get; }
        ISetableSmartHandler<bool> Value { get; }
    }

    /// <summary>
    /// Read-only variant: Value is an ISmartHandler, so it cannot be set through this interface.
    /// </summary>
    public interface ICameraSpecificOptionUShort
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandler<ushort> Value { get; }
    }

    public interface ICameraSpecificOptionUShortRange
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartRangeInt Value { get; }
    }

    /// <summary>
    /// Value is an ISmartHandlerOptions&lt;ushort&gt;, the shape used for preset mode, exposure
    /// speed and the readout mode.
    /// </summary>
    public interface ICameraSpecificOptionSettableUShort
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandlerOptions<ushort> Value { get; }
    }

    public interface ICameraSpecificOptionSender
    {
        void SendValue();
    }

    /// <summary>
    /// Holds a settable gain and offset pair for one preset level, with HasPreset kept beside
    /// HasOption.
    /// </summary>
    public interface ICameraSpecificOptionGainOffsetPreset
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandler<bool> HasPreset { get; }
        ISetableSmartHandler<ushort> Gain { get; }
        ISetableSmartHandler<ushort> Offset { get; }
    }

    /// <summary>
    /// Has no HasOption flag: Address is ranged and Value is read-only, with a RefreshValue action
    /// beside it.
    /// </summary>
    public interface ICameraSpecificOptionsDebugIOLine
    {
        ISmartRangeInt Address { get; }
        ISmartHandler<bool> Value { get; }
        ISmartAction RefreshValue { get; }
    }
}
