/*
 * Builds and wires the application: frames from the active camera go to a raw image stacker, each
 * new stacked image goes through the image filter, and the settings object and its per-mode
 * controller are built on top of these parts. Several camera rules are kept here: symmetric
 * binning only, padding always on, long exposures off, a minimum binning of 2 on APX cameras, and
 * the demo camera's binning flag in step with the binning setting. A repeating timing callback
 * drives the broadcast manager, and shutdown stops the stacker before the base shutdown.
 */
using System;
using Ixsalin.Broadcasting;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.View.Settings.ViewModel;
using Ixsalin.WPF;
using Infinity.Model;

namespace Infinity
{
  /// <summary>
  /// The infinity application class
  /// </summary>
  public class InfinityApp : SimpleCameraApp, IInfinityApp, ICameraSelector
  {
    private const string DeveloperKey = "YOUR_DEVELOPER_KEY";
    private const string ClientID = "YOUR_CLIENT_ID";
    private const string ClientSecret = "YOUR_CLIENT_SECRET";
    private const string UserFile = "client_secrets2.json";

    private InfinitySettings settings;
    private InfinitySettingsControl settingsControl;
    private InfinityAppAutoSaver autoSaver;
    private ImageTriggerStandard externalTrigger;

    private RecordControlAutoSave recordControl;
    private RawImageStacker rawImageStacker;

    private ImageFilter imageFilter;

    private FWHMGraph fwhmGraph;
    private BroadcastManager broadcastManager;
    private ImageSaver imageSaver;

    /// <summary>
    /// Creates an instance of this class
    /// </summary>
    /// <param name="timing">The timing helper</param>
    public InfinityApp(ITimingHelper timing) : this(timing, OSHelperImageWPF.App, new ToolTipControlWPF())
    {
    }

    /// <summary>
    /// Creates an instance of this class whose image filter makes its bitmaps with the given helper,
    /// and whose settings switch tooltips with the given control
    /// </summary>
    public InfinityApp(ITimingHelper timing, IOSHelperImage osHelper, IToolTipControl toolTipControl) :
      base("Infinity", IxsalinApplicationType.Astronomy, timing, new InfinityCameraFilter())
    {
      // These static settings are set first, before any camera or exposure settings are built
      // below.
      Camera2Base.BinningRange = BinningRange.RestrictToSymmetricBinning;

      //this is default setting for IR based cameras for now we must force this off until we resolve the artemis stalling problem with long exposures
      ExposureSettingsDetails.AllowLongExposureDefault = false;
      ExposureSettingsDetails.UseExtraLongExposureDefault = false;

      MemoryHelper.SetPerformer(MemoryHelperPerformerWPF.App);
      BitmapSaver.SetPerformer(BitmapSaverWPF.App);
      IxsalinFileSelector.Set(IxsalinFileSelectorWPF.App);

      // The auto saver is shared by the record control, the raw stacker and the settings; it
      // receives the settings only later, through SetSettings, once they exist.
      this.autoSaver = new InfinityAppAutoSaver();
      this.recordControl = new RecordControlAutoSave(this.autoSaver);

      this.AddListen(this.ActiveCamera.ImageGenerated, this.OnImageGenerated);
      this.ReplayControl.GoneBackwards += this.OnReplayControlGoneBackwards;

      this.imageFilter = this.AddChild(new ImageFilter(timing, osHelper, null, this.MemoryMappedFileFactory, BitmapType.WritableBitmap));
      this.imageFilter.UseMemoryMappedFileForBitmap.Value = true;

      // Built from imageFilter, so it must follow it; the same histogram is then passed into the
      // settings.
      this.ImageHistogram = new ImageHistogram(this.imageFilter);

      this.rawImageStacker = new RawImageStacker(timing, this.autoSaver, this.MemoryMappedFileFactory);

      this.AddListen(this.rawImageStacker.ImageStacker.StackedImage, this.OnRawImageStackerImageGenerated, false);

      this.externalTrigger = new ImageTriggerStandard(this.rawImageStacker);

      this.SetImageTrigger(this.externalTrigger);

      // The settings must exist before the settings control, the binning listener, the auto
      // saver's SetSettings and the FWHM graph, all of which use them.
      this.settings = this.AddChild(new InfinitySettings(this.DataDir, this.ActiveCamera, this.DemoCam, this, 
        this.rawImageStacker.ImageStacker, this.imageFilter.Filters, this.autoSaver, this.imageFilter, this.ImageHistogram, toolTipControl));

      // Creating the control also loads the mode files and applies the Finder mode to the
      // settings.
      this.settingsControl = new InfinitySettingsControl(this.DataDir, this.settings, this.ActiveCamera);

      // Keeps the demo camera's binning flag in step with every binning change; it is also run
      // after each frame in OnImageGenerated.
      this.AddListen(this.settings.ExposureSettings.Binning.Value, this.AssertDemoCamBinning, true);

      this.autoSaver.SetSettings(this.settings);
      this.autoSaver.SetPerformance(Performance.App);
      this.fwhmGraph = new FWHMGraph(this.ImageStacker.FWHMMonitor, this.settings.StackingSettings);

      this.broadcastManager = new BroadcastManager(this.DataDir, this.SettingsDir, ClientID, ClientSecret);

      this.imageSaver = this.AddChild(new ImageSaver(this.AppName, DataDir, imageFilter, this.MemoryMappedFileFactory));
      
      this.AddListen(this.ActiveCamera.Connection.IsConnected, this.OnCameraConnected);
      this.AddAction(this.settings.AdvancedSettings.ResetAllSettings, this.imageSaver.SetToFactorySettings);

      timing.AddRepeat(this.OnCycle, "InfinityAppCycle");
      this.AddListen(this.ActiveCamera.Name, this.ForceBinningOnAPX60, false);

      //these must be always set since many ixsalin cameras dont have exposure indication on binning and we pad it manually
      this.AddListen(this.ActiveCamera.HandlesSet, this.OnHandlesSet, false);
    }

    private void ForceBinningOnAPX60()
    {
      //to avoid unresolved artemis confusion we force a minimum binning of 2 when an APX camera is selected

      if (this.ActiveCamera.Name.Value.ToLower().Contains("apx") && this.settings.ExposureSettings.Binning.Value.Value < 2)
      {
        this.settings.ExposureSettings.Binning.Value.Value = 2;
      }
    }

    /// <summary>
    /// Shutdown
    /// </summary>
    public void Shutdown()
    {
      this.rawImageStacker.Shutdown();
      base.Shutdown();
    }

    /// <summary>
    /// Do the shutdown
    /// </summary>
    protected override void DoShutdown()
    {
      // Runs before base.DoShutdown; the settings control's own DoShutdown saves the live settings
      // to the current mode's file.
      this.broadcastManager.Shutdown();
      this.settingsControl.Shutdown();

      base.DoShutdown();
    }

    private void OnHandlesSet()
    {
      // Padding is forced on whenever the camera handles change, and again on connect.
      this.ActiveCamera.CameraSpecificOptions.PadData.Value.Value = true;
    }

    /// <summary>
    /// On camera connected
    /// </summary>
    private void OnCameraConnected()
    {
      if (!this.ActiveCamera.Connection.IsConnected.Value)
      {
        return;
      }
      // Pushes the current exposure time and binning into the newly connected camera; on
      // disconnect nothing is sent.
      this.ActiveCamera.ExposureTime.Value.SetValue(TimeSpan.FromSeconds(this.settings.ExposureSettings.ExposureSecs.Value.Value));
      this.ActiveCamera.SetBinning(this.settings.ExposureSettings.Binning.Value.Value);
      this.ActiveCamera.CameraSpecificOptions.PadData.Value.Value = true;
      this.ActiveCamera.CameraSpecificOptions.EvenIllumination.Value.Value = false;
    }

    private void OnCycle()
    {
      this.broadcastManager.Cycle();
    }

    private void OnImageGenerated(IRawImage image)
    {
      // Every frame goes to the stacker before the demo camera flag is refreshed.
      this.rawImageStacker.Update(image);
      this.AssertDemoCamBinning();
    }

    private void OnRawImageStackerImageGenerated()
    {
      //generate a filtered image
      this.imageFilter.Update(this.ImageStacker.StackedImage.Value);
    }

    private void OnReplayControlGoneBackwards(object sender, EventArgs e)
    {
      //reset stacking schemes
      this.rawImageStacker.ImageStacker.ResetStacking.Perform();
    }

    /// <summary>
    /// Binning above 1 counts as binning: 2 or 4 set IsBinning true, 1 sets it false.
    /// </summary>
    private void AssertDemoCamBinning()
    {
      // we assume for now binning is always 1x1 or 2x2
      this.DemoCam.IsBinning.Value = this.settings.ExposureSettings.Binning.Value.Value > 1;
    }

    #region Implementation of IAutoSystemMonitor
    /// <summary>
    /// Gets the replay control
    /// </summary>
    public IDemoCamReplayControl ReplayControl
    {
      get { return this.DemoCam.ReplayControl; }
    }

    /// <summary>
    /// Gets the record control
    /// </summary>
    public IRecordControl RecordControl
    {
      get { return this.recordControl; }
    }
    #endregion

    #region Implementation of IInfinityApp

    /// <summary>
    /// Gets the image stacker
    /// </summary>
    public IAstroImageStacker ImageStacker
    {
      get { return this.rawImageStacker.ImageStacker; }
    }

    /// <summary>
    /// Gets the image filter
    /// </summary>
    public IImageFilter ImageFilter
    {
      get { return this.imageFilter; }
    }


    /// <summary>
    /// Gets the image histogram
    /// </summary>
    public IImageHistogram ImageHistogram { get; private set; }

    /// <summary>
    /// Gets the broadcast manager
    /// </summary>
    public IBroadcastManager BroadcastManager
    {
      get { return this.broadcastManager; }
    }


    /// <summary>
    /// Gets the settings
    /// </summary>
    public IInfinitySettingsControl Settings
    {
      get { return this.settingsControl; }
    }

    /// <summary>
    /// Gets the FWHM monitor
    /// </summary>
    public IFWHMMonitor FWHMMonitor
    {
      get { return this.ImageStacker.FWHMMonitor; }
    }

    /// <summary>
    /// Gets the FWHM graph
    /// </summary>
    public IFWHMGraph FWHMGraph
    {
      get { return this.fwhmGraph; }
    }

    /// <summary>
    /// Gets the image saver
    /// </summary>
    public IImageSaver ImageSaver
    {
      get { return this.imageSaver; }
    }

    #endregion
  }
}
