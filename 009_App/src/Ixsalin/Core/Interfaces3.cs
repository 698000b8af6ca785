/*
 * Declares the enums and settings contracts of the core layer: camera discovery and details,
 * exposure, image range and colour balance, stacking, FWHM display, and hidden and advanced
 * options. Several settings come as a Details interface with plain properties and IValueHolder
 * values, plus a settings interface that adds ISettings and re-declares those values as
 * IValueSetting, which brings Increase, Decrease and Updated. Every enum here gives its members
 * explicit numbers, so reordering members leaves their underlying values unchanged.
 */
using System;
using System.Linq;
using App.Imaging;

namespace Ixsalin.Core
{
    public enum AutoColourBalanceCalculatorType
    {
        None = 0,
        AutoAdjust = 1,
        Manual = 2,
    }
    /// <summary>
    /// FullRange is 0 and so the default; MeanSD and MaxPeak follow the three levels at 4 and 5.
    /// </summary>
    public enum AutoRangeCalculatorType
    {
        FullRange = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        MeanSD = 4,
        MaxPeak = 5,
    }
    public enum CameraColourMode
    {
        CameraDefault = 0,
        Mono = 1,
        Colour = 2,
    }
    public enum CameraControlStatus
    {
        NotConnected = 0,
        NotRunning = 1,
        SingleImage = 2,
        LiveStream = 3,
    }
    /// <summary>
    /// None is 2 rather than 0, so default(CameraType) is Normal, not None.
    /// </summary>
    public enum CameraType
    {
        Normal = 0,
        Demo = 1,
        None = 2,
    }
    public enum FWHMFullScreenMode
    {
        Off = 0,
        Hybrid = 1,
        GraphOnly = 2,
        NumberOnly = 3,
    }
    public enum HistogramAxisType
    {
        Normal = 0,
        Log = 1,
    }
    public interface IAdvancedSettingsDetails
    {
        HistogramAxisType XAxisType { get; set; }
        HistogramAxisType YAxisType { get; set; }
        IIxsalinDirectory SaveFolder { get; }
        string FileName { get; set; }
        ImageQualityType ImageQuality { get; set; }
        bool ShowImageQuality { get; set; }
        bool XFlip { get; set; }
        bool YFlip { get; set; }
        bool AddQToFWHM { get; set; }
        bool ShowToolTips { get; set; }
        bool CalcImageMovement { get; set; }
        bool AutoResetStack { get; set; }
        bool UseOrigCB { get; set; }
    }
    public interface IIxsalinDirectory
    {
        bool IsValid { get; }
        string Path { get; set; }
        void Edit();
        event EventHandler Updated;
    }
    public interface IAvailableCamera
    {
        string SerialNumber { get; }
        string Name { get; }
        CameraType Type { get; }
        int DeviceNumber { get; }
    }
    public interface ICameraDetails
    {
        int Protocol { get; }
        int NmrPixelsX { get; }
        int NmrPixelsY { get; }
        double PixelMicronsX { get; }
        double PixelMicronsY { get; }
        int CCDFlags { get; }
        int Cameraflags { get; }
        string Description { get; }
        string Manufacturer { get; }
    }
    public interface ICameraSettings : ICameraSettingsDetails, ISettings
    {
        IAvailableCamera DemoCam { get; }
        INamedValueList<IAvailableCamera> Cameras { get; }
        ICameraDetails Details { get; }
        void SetCamera(IAvailableCamera camera);
        void ChangeToDemoCam();
        void RevertFromDemoCam();
    }
    public interface IExposureSettings : IExposureSettingsDetails, ISettings
    {
        /// <summary>
        /// Because the type changes from IValueHolder to IValueSetting, a class property of type
        /// IValueSetting does not implicitly implement the Details member; that one needs an
        /// explicit implementation, which can return the same object since IValueSetting derives
        /// from IValueHolder.
        /// </summary>
        new IValueSetting ExposureSecs { get; }
        new IValueSetting Binning { get; }
    }
    public interface IExposureSettingsDetails
    {
        IValueHolder ExposureSecs { get; }
        IValueHolder Binning { get; }
    }
    public interface IFullWidthHalfMaxSettingsDetails
    {
        FWHMFullScreenMode FullScreen { get; set; }
    }
    public interface IHiddenSettingsDetails
    {
        bool ShowHiddenSettings { get; set; }
        bool ShowStats { get; set; }
        IIxsalinDirectory DemoCamDir { get; }
        bool AutoSaveRawData { get; set; }
        IIxsalinDirectory RawDataDir { get; }
        bool DemoSaveRaw { get; set; }
        bool DemoUseExpSets { get; set; }
        bool DemoUseStackSets { get; set; }
        bool DemoIgnoreExpTime { get; set; }
        bool ShowGoodBadStarInfo { get; set; }
        bool ShowPixelValue { get; set; }
        /// <summary>
        /// The property has the same name as its enum type; C# resolves this, and inside the
        /// interface CameraColourMode.Mono still names the enum member.
        /// </summary>
        CameraColourMode CameraColourMode { get; set; }
    }
    public interface IImageSettings : IImageSettingsDetails, ISettings
    {
        new IValueSetting NmrSD { get; }
    }
    public interface IImageSettingsDetails
    {
        bool AutoRange { get; set; }
        AutoRangeCalculatorType AutoRangeType { get; set; }
        IValueHolder NmrSD { get; }
        bool BoundToRange { get; set; }
        AutoColourBalanceCalculatorType ColourBalType { get; set; }
    }
    public interface IImageStackingSettings : IImageStackingSettingsDetails, ISettings
    {
        void ResetStacking();
        new IValueSetting StackLimit { get; }
        new IValueSetting FWHMRejectLevel { get; }
    }
    public interface IImageStackingSettingsDetails
    {
        bool StackImage { get; set; }
        bool InfiniteStacking { get; set; }
        IValueHolder StackLimit { get; }
        /// <summary>
        /// As with CameraColourMode, the property shares its name with its enum, and its None
        /// member is 0 and so the default.
        /// </summary>
        PixelCombineType PixelCombineType { get; set; }
        bool RejectFWHM { get; set; }
        IValueHolder FWHMRejectLevel { get; }
    }
    /// <summary>
    /// KeepNewer is 0, so default(ImageCombineFailType) is KeepNewer.
    /// </summary>
    public enum ImageCombineFailType
    {
        KeepNewer = 0,
        KeepOlder = 1,
    }
    public enum ImageDirection
    {
        Normal = 0,
        Reverse = 1,
    }
    public enum ImageQualityType
    {
        RawPixels = 0,
        BlendPixels = 1,
    }
    public enum PixelCombineType
    {
        None = 0,
        Average = 1,
        SigmaClip = 2,
        SigmaThrow = 3,
    }
}
