using Ixsalin.Broadcasting;
using Ixsalin.Image;
using Ixsalin.View.Settings.ViewModel;
using Infinity.Model;

namespace Infinity
{
  /// <summary>
  ///   Defines our application interface
  /// </summary>
  public interface IInfinityApp : ISimpleCameraApp
  {
    string DataDir { get; }

    void SetToDemoCam();

    void RevertFromDemoCam();

    /// <summary>
    /// Gets the replay control
    /// </summary>
    IDemoCamReplayControl ReplayControl { get; }

    /// <summary>
    /// Gets the record control
    /// </summary>
    IRecordControl RecordControl { get; }

    /// <summary>
    /// Gets the image stacker
    /// </summary>
    IAstroImageStacker ImageStacker { get; }

    /// <summary>
    /// Gets the image filter
    /// </summary>
    IImageFilter ImageFilter { get; }

    /// <summary>
    /// Gets the image histogram
    /// </summary>
    IImageHistogram ImageHistogram { get; }

    /// <summary>
    /// Gets the broadcast manager
    /// </summary>
    IBroadcastManager BroadcastManager { get; }

    /// <summary>
    /// Gets the settings
    /// </summary>
    IInfinitySettingsControl Settings { get; }

    /// <summary>
    /// Gets the FWHM monitor
    /// </summary>
    IFWHMMonitor FWHMMonitor { get; }

    /// <summary>
    /// Gets the FWHM graph
    /// </summary>
    IFWHMGraph FWHMGraph { get; }

    /// <summary>
    /// Gets the image saver
    /// </summary>
    IImageSaver ImageSaver { get; }
  }
}
