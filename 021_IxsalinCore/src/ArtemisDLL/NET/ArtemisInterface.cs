/*
 * Declares shared value types for camera control and imaging: one callback delegate for native
 * code, plus enums for camera, connection and cooling state, cooler and sensor flags, precharge
 * modes, application and colour choices, hot-pixel sensitivity, and keys for timing sections.
 * Nothing here holds state or runs code; the types only fix names and integer values that other
 * code compares, casts and stores. Members with explicit numbers keep them if the members are
 * reordered. Implicitly numbered enums take 0, 1, 2 in declaration order, so inserting a member
 * shifts every later value.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;
using Ixsalin.Core;

namespace ArtemisDLL.NET
{
    /// <summary>
    /// Cdecl means the caller pops the arguments, so native code that calls through this pointer
    /// must also use cdecl or the stack is corrupted. A delegate handed to native code must stay
    /// referenced on the managed side while it may be called, because the garbage collector does
    /// not track the native copy.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ArtemisSetFastCallbackEx(IntPtr handle, int x, int y, int w, int h, int binx, int biny, IntPtr imageBuffer, IntPtr info);
}

namespace Ixsalin.Core
{
    /// <summary>
    /// Error is the only negative member and Idle is 0, so a zeroed field or
    /// default(ArtemisCameraState) reads as Idle, not Error.
    /// </summary>
    public enum ArtemisCameraState
    {
      Error = -1,
      Idle = 0,
      Waiting = 1,
      Exposing = 2,
      Reading = 3,
      Downloading = 4,
      Flushing = 5,
      Finished = 6,
    }

    /// <summary>
    /// Numbering starts at 1, so default(ArtemisCameraConnectionState) is 0 and matches no named
    /// member; Enum.IsDefined returns false for it.
    /// </summary>
    public enum ArtemisCameraConnectionState
    {
        Connecting	= 1,
        Connected = 2,
        ConnectFailed = 3,
        Suspended	= 4,
        Unknown = 5,
    }

    /// <summary>
    /// Each member is a distinct power of two, so states combine with bitwise OR. For example,
    /// Controllable | SetPointControl is 2 + 128 = 130, and HasFlag(Controllable) on 130 is true.
    /// None is 0, so HasFlag(None) is true for every value.
    /// </summary>
    [Flags]
    public enum ArtemisCoolerFlags
    {
        None = 0,
        Cooling = 1,
        Controllable = 2,
        OnOffControl = 4,
        SelectablePower = 8,
        SetPointCooling = 16,
        Warming = 32,
        CoolerOn = 64,
        SetPointControl = 128,
    }

    /// <summary>
    /// Off is 0, so an uninitialised status reads as Off; Unknown is 4, not the default.
    /// </summary>
    public enum ArtemisCoolingStatus
    {
        Off	= 0,
        Cooling	= 1,
        WarmingUp = 2,
        Error	= 3,
        Unknown	= 4,
    }

    public enum ArtemisCoolingType
    {
        None = 0,
        OnOff = 1,
        Power = 2,
        SetPoint = 3,
        Unknown = 4,
    }

    /// <summary>
    /// No member is 0, so an empty combination prints as "0"; both flags together give 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum ArtemisCCDFlags
    {
        Interlaced = 1,
        ARTEMIS_PROPERTIES_CCDFLAGS_COLOUR = 2,
    }

    /// <summary>
    /// The values are written in hex, but the enum is not [Flags]; Full is 2 and is not a
    /// combination that includes ICPS.
    /// </summary>
    public enum ArtemisPrechargeMode
    {
        None = 0x00,
        ICPS = 0x01,
        Full = 0x02
    }

    /// <summary>
    /// The last member has no explicit value, so it follows the previous one and becomes 2.
    /// </summary>
    public enum Company
    {
        Ixsalin = 0,
        DORVILIA = 1,
        None
    }

    /// <summary>
    /// Members are numbered implicitly from Windows = 0 to WPF = 10, so adding one anywhere but the
    /// end renumbers the members after it.
    /// </summary>
    public enum IxsalinApplicationType
    {
        Windows,
        Linux,
        Mobile,
        Mac,
        Unknown,
        None,
        NotInCore,
        Full,
        Sdk,
        Astronomy,
        WPF
    }
    
    /// <summary>
    /// Implicit numbering puts Red at 0 and None at 13, so default(IxsalinColour) is Red, not None.
    /// </summary>
    public enum IxsalinColour
    {
        Red,
        LightRed,
        DarkRed,
        Orange,
        Yellow,
        Green,
        LightGreen,
        DarkGreen,
        Blue,
        White,
        Gray,
        Black,
        Transparent,
        None,
    }

    /// <summary>
    /// HPS_HIGH is 0, so a zero-initialised setting selects the high member.
    /// </summary>
    public enum HotPixelSensitivity
    {
        HPS_HIGH = 0,
        HPS_MEDIUM = 1,
        HPS_LOW = 2,
    }
    
    /// <summary>
    /// 103 members, numbered implicitly from ImageCycle = 0 to WholeDebayering = 102; appending
    /// keeps existing numbers, while inserting shifts them.
    /// </summary>
    public enum IxsalinImagePerformanceSections
    {
        ImageCycle,
        NewImageTotal,
        WaitingForStartExposure,
        DoStartImage,
        DownloadImage,
        CreateImage,
        FireImage,
        SetPixelStretcher,
        SetColourBalance,
        DrawImage,
        AutoSaveRawData,
        ImageStacker,
        ImageAlign,
        ImageCombine,
        ImageQuality,
        FWHMCalc,
        ImageFilterThreadMain,
        ImageFilterThreadMainGetFilterInfo,
        ImageFilterThreadMainPerform,
        ImageFilterThreadMainFinish,
        ImageFilter,
        PostImageFilter,
        PostImageFilterUpdatePre,
        PostImageFilterUpdatePost,
        BitmapManager,
        Saturation,
        CreateBytes,
        Debayer,
        HotPixelRemoval,
        ImageHistogram,
        ImageStats,
        PixelToByte,
        StatsCalcPixelValue,
        StatsCalcMeanAndSD,
        PixelHistogramCalculate,
        ImageHistogramViewerRedraw,
        ImageHistogramViewerRedrawGradientLine,
        ImageHistogramViewerRedrawDrawTicks,
        ImageHistogramViewerRedrawDrawImage,
        ImageHistogramViewerRedrawDrawImageCalcHisto,
        ImageHistogramViewerRedrawDrawImageSetHisto,
        Debayer3CreateImage,
        Debayer3CreateImage1,
        Debayer3CreateImage2,
        FastImageTime,
        AutoSaverSaveFITS,
        CameraCycle,
        CameraFireImageGenerated,
        CameraGetImage,
        CommitFilteredImage,
        ConvertTo8Bit,
        CorePixelHistogram,
        CoreStats,
        CreatFilterInfo,
        CreateBitmapFromMemoryMapped,
        CreateResult,
        DORVILIA_DoStartImage,
        DORVILIA_WaitToStart,
        DebayerCreateImage,
        DebayerRemoveHotPixels,
        DownloadTime,
        DuskImageControlBitmapSourceConversion,
        EvaluatingImage,
        FWHM,
        FilterImage,
        FireImageGenerated,
        GenerateFilterItemsColourBalance,
        GenerateFilterItemsStretch,
        HotPixelRemovalForDebayering,
        ImageHistogramViewerDrawImage,
        ImageHistogramViewerDrawTicks,
        ImageHistogramViewerHistogramCreate,
        ImageHistogramViewerMonoColourLineSetHistogram,
        ImageHistogramViewerUpdateGradientLine,
        ImageProcessor_DoUpdate,
        ImageStackerUpdate,
        ImageStackerUpdate_PixelCombiner,
        Image_Debayer3CreateImage,
        Image_Debayer3CreateImage_Bin,
        Image_Debayer3CreateImage_Internal,
        Image_Debayer3CreateImage_RemoveHotPixels,
        Image_HotPixelRemove,
        Imaging,
        MemoryMappedPixelsCreateReducedHistogram,
        PixelStatsCalcMeanSD,
        PixelStatsCalcPixelValues,
        SatAndBrightness,
        SatAndBrightnessBytes,
        SectionPreview_OnBitmapUpdated,
        SetBytesColour,
        SetPixels,
        StackingThread,
        StackingThread_AddImage,
        StarSearching,
        TimeBetwenTakeAndFireAnImage,
        TimeToGetImageToPixelList,
        TimeToRetriveAndUpdateImage,
        TimeWaitingToStartExposure,
        TotalTimeToInitialiseImageAndDoSomeStuff,
        TotalTimeToTakeImage,
        Transmission,
        WaitForStartExposure,
        WholeDebayering
    }


}
