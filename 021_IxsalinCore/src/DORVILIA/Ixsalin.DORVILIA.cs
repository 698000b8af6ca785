/*
 * Declares value sets for a camera and its hardware. They cover settings such as anti-bloom, fan,
 * gain, flush, readout speed, shutter priority and trigger, the camera state and guide direction,
 * and codes for hardware version, family, sensor, cooling, filter wheel, shutter, window and
 * origin, plus an interface holding two integer ranges. Nothing here runs or keeps state; the
 * types only fix names and numbers. C# allows any integer of the underlying type to be cast to an
 * enum, so a cast does not check that the number names a member.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace Ixsalin.Core.DORVILIA
{
    /// <summary>
    /// IQSIPixelMask
    /// </summary>
    public interface IQSIPixelMask
    {
        /// <summary>
        /// Both properties are get-only, so each implementer decides how its two ISmartRangeInt
        /// values are produced, and callers cannot replace them through this interface.
        /// </summary>
        ISmartRangeInt X { get; }
        ISmartRangeInt Y { get; }
    }


    /// <summary>
    /// The Description texts are display strings attached through System.ComponentModel. Reading
    /// them takes reflection or TypeDescriptor, and they do not change the numeric value that is
    /// compared or cast.
    /// </summary>
    public enum DORVILIA_AntiBloom
    {
        [Description("Normal")]
        DORVILIA_AntiBloom_NORMAL = 0,
        [Description("High")]
        DORVILIA_AntiBloom_HIGH = 1
    }

    /// <summary>
    /// States run from 0 to 5 with no gaps, so only integer codes in that range map to a named
    /// member.
    /// </summary>
    public enum DORVILIA_CameraState
    {
        DORVILIA_CAMERA_IDLE = 0,
        DORVILIA_CAMERA_WAITING = 1,
        DORVILIA_CAMERA_EXPOSING = 2,
        DORVILIA_CAMERA_READING = 3,
        DORVILIA_CAMERA_DOWNLOADING = 4,
        DORVILIA_CAMERA_ERROR = 5
    }

    public enum DORVILIA_FanMode
    {
        [Description("Off")]
        DORVILIA_FAN_OFF = 0,

        [Description("Quiet")]
        DORVILIA_FAN_QUIET = 1,

        [Description("Full Speed")]
        DORVILIA_FAN_FULL = 2
    }

    /// <summary>
    /// The numbers do not follow the listed order of the gains: High is 0, Low is 1, Custom is 3
    /// and Medium is 4. No member has the value 2, so casting 2 gives an unnamed value, and sorting
    /// by value puts Low before Custom and Medium.
    /// </summary>
    public enum DORVILIA_GainMode
    {
        [Description("High Gain")]
        DORVILIA_GainMode_HIGH = 0,

        [Description("Medium Gain")]
        DORVILIA_GainMode_MEDIUM = 4,

        [Description("Low Gain")]
        DORVILIA_GainMode_LOW = 1,

        [Description("Custom Gain")]
        DORVILIA_GainMode_CUSTOM = 3
    }

    public enum DORVILIA_GuideDirection
    {
        DORVILIA_GUIDE_NORTH = 0, DORVILIA_GUIDE_SOUTH = 1, DORVILIA_GUIDE_EAST = 2, DORVILIA_GUIDE_WEST = 3
    }

    public enum DORVILIA_PreExposureFlush
    {
        [Description("None")]
        DORVILIA_FLUSH_NONE = 0,

        [Description("Modest")]
        DORVILIA_FLUSH_MODEST = 1,

        [Description("Normal")]
        DORVILIA_FLUSH_NORMAL = 2,

        [Description("Aggresive")]
        DORVILIA_FLUSH_AGGRESSIVE = 3,

        [Description("Very Aggresive")]
        DORVILIA_FLUSH_VERY_AGGRESSIVE = 4
    }

    public enum DORVILIA_ReadoutSpeed
    {
        [Description("High Quality")]
        DORVILIA_READOUT_HIGH_QUALITY = 0, 

        [Description("Fast Readout")]
        DORVILIA_READOUT_FAST = 1
    }

    public enum DORVILIA_ShutterPriority
    {

        [Description("Mechanical")]
        DORVILIA_ShutterPriority_MECHANICAL = 0,

        [Description("Electronic")]
        DORVILIA_ShutterPriority_ELECTRONIC = 1,
    }

    /// <summary>
    /// Only 4 and 6 are defined, so a field or array element of this type that is never assigned
    /// holds 0, which matches neither member.
    /// </summary>
    public enum DORVILIA_TriggerMode
    {
        DORVILIA_TRIGGER_SHORT_WAIT = 4,
        DORVILIA_TRIGGER_LONG_WAIT = 6
    }

    public enum DORVILIA_TriggerPolarity
    {
        DORVILIA_TRIGGER_HIGH_TO_LOW = 0,
        DORVILIA_TRIGGER_LOW_TO_HIGH = 1
    }

    public enum HardwareTypeEnum
    {
        /// <summary>
        /// NotImplemented 0, NotSpecified 1 and NotInitialized 255 recur with the same numbers in
        /// every hardware-description enum below except CcdSensorBlueEnhancedEnum.
        /// </summary>
        NotImplemented = 0,
        NotSpecified = 1,
        Unused2 = 2,
        Unused3 = 3,
        Unused4 = 4,
        Unused5 = 5,
        /// <summary>
        /// Unused5 and Version05 share the value 5, so they compare equal, and Enum.ToString or
        /// Enum.GetName for 5 may return either name. No member has 11, so Version10 is followed
        /// directly by Version12.
        /// </summary>
        Version05 = 5,
        Version06 = 6,
        Version07 = 7,
        Version08 = 8,
        Version09 = 9,
        Version10 = 10,
        Version12 = 12,
        NotInitialized = 255
    }

    public enum FamilyEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Series500 = 2,
        Corona = 3,
        Series600 = 4,
        ResearchSpec600 = 5,
        Series700 = 6,
        eSeries = 7,
        NotInitialized = 255
    }

    public enum CcdSensorTypeEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        KAF_0402 = 2,
        KAF_1603 = 3,
        KAF_3200 = 4,
        KAF_8300 = 5,
        KAI_2020 = 6,
        KAI_04022 = 7,
        ICX674 = 8,
        ICX694 = 9,
        ICX814 = 10,
        ICX834 = 11,
        ICX695 = 12,
        ICX815 = 13,
        KAF_16200 = 14,
        IMX_571 = 15,
        IMX_455 = 16,
        NotInitialized = 255,
        /// <summary>
        /// Members after NotInitialized count on from 255 without explicit values: ICX694ALG is
        /// 256, ICX814ALG 257, IMX455 258 and IMX571 259. They are therefore distinct from IMX_571
        /// at 15 and IMX_455 at 16.
        /// </summary>
        ICX694ALG,
        ICX814ALG,
        IMX455,
        IMX571
    }

    public enum CcdSensorBlueEnhancedEnum
    {
        /// <summary>
        /// Standard is 0, so an unassigned value of this type reads as Standard, and this enum has
        /// no NotImplemented or NotInitialized members.
        /// </summary>
        Standard = 0,
        BlueEnhanced = 1
    }

    public enum CcdSensorManufacturerEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Truesense = 2,
        Sony = 3,
        NotInitialized = 255,
        /// <summary>
        /// Kodak has no explicit value and takes 256, one past NotInitialized.
        /// </summary>
        Kodak
    }

    public enum CcdSensorClassEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        NotApplicable = 2,
        TruesenseClass1 = 3,
        TruesenseClass2 = 4,
        TruesenseEngineering = 5,
        NotInitialized = 255,
        /// <summary>
        /// Implicit values continue from 255: Custom is 256, Enhanced 257, Extended 258,
        /// Performance 259 and Standard 260.
        /// </summary>
        Custom,
        Enhanced,
        Extended,
        Performance,
        Standard
    }

    public enum CcdSensorManufacturerPartNumberEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,

        /// <summary>
        /// Part numbers are grouped by tens per sensor model: the 10s for KAF_0402, 20 for
        /// KAF_1603, the 30s for KAF_3200 and so on. The exception is KAF_16200, which uses 42 and
        /// 43 inside the KAF_8300 block, and the Sony parts fill 70 to 79.
        /// </summary>
        KAF_0402_ABA_CD_B1 = 10,
        KAF_0402_ABA_CD_B2 = 11,
        KAF_0402_ABA_CP_B1 = 12,
        KAF_0402_ABA_CP_B2 = 13,

        KAF_1603_ABA_CD_B2 = 20,

        KAF_3200_ABA_CD_B2 = 30,
        KAF_3200_ABA_CP_B2 = 31,

        KAF_8300_AXC_CD_AA = 40,
        KAF_8300_CXB_CB_AA = 41,

        KAF_16200_ABA_CD_B2 = 42,
        KAF_16200_ABA_CD_B1 = 43,

        KAI_2020_ABA_CD_BA = 50,
        KAI_2020_ABA_CR_BA = 51,
        KAI_2020_CBA_CD_BA = 52,

        KAI_04022_ABA_CD_BA = 60,
        KAI_04022_ABA_CR_BA = 61,
        KAI_04022_CBA_CD_BA = 62,

        ICX674ALG = 70,
        ICX674AQG = 71,
        ICX694ALG = 72,
        ICX694AQG = 73,
        ICX814ALG = 74,
        ICX814AQG = 75,
        ICX834ALG = 76,
        ICX834AQG = 77,
        ICX695ALG = 78,
        ICX815ALG = 79,
       

        SeeExtensionTable = 254,
        NotInitialized = 255
    }

    public enum CcdSensorMicrolensEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        None = 2,
        Yes = 3,
        NotInitialized = 255
    }

    public enum CcdSensorCoverGlassEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        AntiReflectiveGlass = 2,
        ClearGlass = 3,
        NoGlass = 4,
        NotInitialized = 255
    }

    public enum CcdSensorColorMaskEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        None = 2,
        BayerNormal = 3,
        TruesenseNormal = 4,
        NotInitialized = 255
    }

    public enum CoolingConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Standard500 = 2,
        Enhanced500 = 3,
        Standard600 = 4,
        IxdevioCorona = 5,
        NotInitialized = 255
    }

    public enum FilterWheelConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        NoFilterWheel = 2,
        DorviliaStandardFilterWheel = 3,
        NotInitialized = 255
    }

    public enum ShutterConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        NoShutter = 2,
        DorviliaStandardShutter = 3,
        DorviliaCoronaShutter = 4,
        NotInitialized = 255
    }

    public enum ChamberWindowConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        EO_B270_32951_25mmDia_MgF2 = 2,
        EO_B270_45254_30mmDia_MgF2 = 3,
        EO_1WaveFS_45812_25mmDia_UV_AR = 4,
        EO_1WaveFS_84475_25mmDia_UV_VIS = 5,
        EO_1WaveFS_49643_25mmDia_NIR_VIS = 6,
        EO_1WaveFS_45813_30mmDia_UV_AR = 7,
        EO_1WaveFS_84477_30mmDia_UV_VIS = 8,
        EO_1WaveFS_49645_30mmDia_NIR_VIS = 9,
        NotInitialized = 255
    }

    public enum OriginationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        DORVILIA = 2,
        Ixdevio = 3,
        NotInitialized = 255
    }
}
