/*
 * Defines two demo camera interfaces. IDemoCam2 extends ICamera2 with a replay control and
 * settable switches. The replay control steps through files in a replay directory using a ranged
 * file index and jump actions, and exposes the current and next raw images. IDemoCamEditor is a
 * property-based form built on IManageableCamera, with plain get/set flags, an image directory and
 * a settings-editor hook.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDemoCam2 : ICamera2
    {
        IDemoCamReplayControl ReplayControl { get; }

        ISetableSmartHandler<bool> IsOn { get; }
        ISetableSmartHandler<bool> IgnoreExposureTime { get; }
        ISetableSmartHandler<bool> IsBinning { get; }
        ISetableSmartHandler<bool> SetExposureSettings { get; }
        ISetableSmartHandler<bool> SetStackingSettings { get; }
        ISetableSmartHandler<bool> SaveRawData { get; }
    }

    public interface IDemoCamExposureSettings
    {
        /// <summary>
        /// Exposure time and binning as ranged values for the demo camera.
        /// </summary>
        ISmartRangeTimeSpan ExposureTime { get; }
        ISmartRangeInt Binning { get; }
    }

    public interface IDemoCamReplayControl
    {
        event System.EventHandler GoneBackwards;

        IIxsalinDirectory ReplayDir { get; }

        ISmartRangeInt File { get; }
        
        ISmartAction GoBack10 { get; }
        ISmartAction GoForward10 { get; }
        ISmartAction GoToStart { get; }
        ISmartAction GoToEnd { get; }
        
        ISmartHandler<IRawImage> Image { get; }
        ISmartHandler<IRawImage> NextImage { get; }

        ISmartToggle StartStopImage { get; }

        /// <summary>
        /// Colour mode and binning are also held on the replay control, apart from
        /// IDemoCam2.IsBinning.
        /// </summary>
        ISetableSmartHandler<CameraColourMode> ColourMode { get; }
        ISetableSmartHandler<bool> IsBinning { get; }
    }

    public interface IDemoCamEditor : IManageableCamera
    {
        bool IsOn { get; set; }
        
        IIxsalinDirectory ImageDirectory { get; }

        IReplayControl ReplayControl { get; }

        void SetSettingsEditor(ISettingEditor settingsEditor);

        bool SaveRawData { get; set; }
        bool SetExposureSettings { get; set; }
        bool SetStackingSettings { get; set; }

        bool IgnoreExposureTime { get; set; }
        bool IsBinning { get; set; }
    }
}
