/*
 * Binds the camera demo window to the application model. The constructor takes the model's camera
 * controls, processing settings and sub-view-models and exposes them as properties. Read-only
 * formatted properties (pixel value, FPS, temperature, button styles) stay live because change
 * notifications are registered on each model value they read. Two listeners react when a camera
 * connects: one applies or clears a centred 3000×3000 crop on two named models, and the other sets
 * the histogram's upper limit from the camera name and its padding option. Toggles and commands
 * forward straight to model actions or values, so no image state is kept here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrivaRel.Model;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;

namespace BrivaRel.VM
{
public class BrivaRelVM : CameraAppWPFVM
{
    private IBrivaRelApp app;

    public BrivaRelVM(ITimingHelper timing, IBrivaRelApp app)
        :base(timing, app, true)
    {
        this.app = app;
        this.ImageViewer.ShowPixelValue.Value = false;
        this.TakeImage = app.ActiveCamera.StartStopImage;
        // Looping is a mode switch, not a timer: switching the toggle on puts the camera in
        // live-stream mode, and switching it off returns it to single-image exposure,
        // which also drives FPSVisible.
        this.LoopExposure = new SmartToggle(() => { app.ActiveCamera.ExposureMode.Value = CameraExposureMode.LiveStream; },
            string.Empty, () => { app.ActiveCamera.ExposureMode.Value = CameraExposureMode.SingleImage; }, string.Empty);
            
        this.AppSettings = new IxvaVexAppSettingsVM(app.Settings);
        this.AppInfo = new InfoDisplayVM(app.Info);
        this.Stats = new InfoDisplayVM(app.Stats);
        this.DebugIOLines = new DebugIOLinesVM(app.ActiveCamera.CameraSpecificOptions);
        this.ImageSaverVM = new DemoAppImageSaverVM(app.DemoAppImageSaver);

        // These histogram settings are applied once here, while XMax is set later by
        // UpdateHistogramRange once a camera is connected.
        ImageHistogram.XMin.Value = 16;
        ImageHistogram.ImageHistogramControl.UseHistogramMargin = false;
        ImageHistogram.ImageHistogramControl.IgnoreZero = false;

        ExposureSettings.ShowPowerSaveDuringLongExposure.Value = true;

        this.SubframeDisableVM = new SubframeDisableVM(app.ActiveCamera.Subframe, app.ActiveCamera);

        this.DemoAppImageSettingsVM = new DemoAppImageSettingsVM(app.DemoAppImageSettings);

        this.LoadRawImage = app.LoadRawImage;
        this.RevertToRealCamera = app.RevertToRealCamera;
        this.LoadDarkFrame = app.Processing.LoadDarkFrame;
        this.ClearDarkFrame = app.Processing.ClearDarkFrame;
        this.SetCurrentImageAsDarkFrame = app.SetCurrentImageAsDarkFrame;
        this.DarkFrameOffset = app.Processing.DarkFrameOffset;
        this.MedianFilterWindow = app.Processing.MedianFilterWindow;
        this.MedianNumSD = app.Processing.MedianNumSD;


        this.VarianceFilterWindow = app.Processing.VarianceFilterWindow;
        this.GaussianFilterWindow = app.Processing.GaussianFilterWindow;

        // Each view command only changes ActiveImageType, and the three button styles follow
        // through the change registrations below.
        this.ViewImage = CreateCommand(() => app.ActiveImageType.Value = ActiveImageType.Image);
        this.ViewProcessed = CreateCommand(() => app.ActiveImageType.Value = ActiveImageType.Processed);
        this.ViewDark = CreateCommand(() => app.ActiveImageType.Value = ActiveImageType.Dark);

        // All three styles read the same value, so each needs its own registration; without one,
        // that button would keep its old style after a switch.
        this.AddFireChange(app.ActiveImageType, () => this.ImageButtonStyle);
        this.AddFireChange(app.ActiveImageType, () => this.DarkButtonStyle);
        this.AddFireChange(app.ActiveImageType, () => this.ProcessedButtonStyle);

        // The formatted properties are read-only, so these registrations are what refresh their
        // bindings; FPSVisible reads two values and is registered on both.
        this.AddFireChange(app.ImageViewer.MouseImageValue, () => this.PixelValue);
        this.AddFireChange(app.ActiveCamera.FastModeFPS, () => this.FPS);
        this.AddFireChange(app.ActiveCamera.CoolingControl.Temperature, () => this.Temp);
        this.AddFireChange(app.ActiveCamera.ExposureMode, () => this.FPSVisible);
        this.AddFireChange(app.ActiveCamera.CameraSpecificOptions.ExposureSpeed.Value , () => this.FPSVisible);
        this.AddFireChange(app.Settings.ShowStats, () => this.ShowStats);

        this.AddFireChange(app.ActiveCamera.CameraSpecificOptions.SonyIMXSensorIsPowered.Value, () => this.SensorPower);

        this.AddFireChange(app.ActiveCamera.ExternalTriggerControl.HasExternalTrigger, () => this.HasExternalTrigger);

        this.ExposureSettings.ShowSonyIMXA3V3Settings.Value = false; //We don't want the underlying Sensor settings, we'll 
        //show our own toggle.

        this.AddListen(app.Settings.Force9MP, SetForce9MP, false);
        // The crop is reapplied both when the setting changes and when camera handles are set, so
        // a camera connected after the setting was chosen still gets it.
        this.AddListen(app.ActiveCamera.HandlesSet, SetForce9MP, false);
        this.AddFireChange(app.ActiveCamera.HandlesSet, () => this.APXConnected);

        // The limit depends on the camera name and its PadData value, so it is recomputed on
        // connection and on every padding change.
        this.AddListen(app.ActiveCamera.HandlesSet, UpdateHistogramRange, false);
        this.AddListen(this.app.ActiveCamera.CameraSpecificOptions.PadData.Value, UpdateHistogramRange, false);
    }

    /// <summary>
    /// Changes XMax only for cameras whose name contains one of the two substrings, and other
    /// cameras keep their current XMax. The limit is 4095 only when the camera reports the padding
    /// option and padding is off; if the option is absent or padding is on, the limit is 65535.
    /// </summary>
    private void UpdateHistogramRange()
    {
        if (this.app.ActiveCamera.HandlesSet.Value)
        {
            //update the histogram's clamping to match potential padded data
            if (this.app.ActiveCamera.Name.Value.Contains("ACIS")
                || this.app.ActiveCamera.Name.Value.Contains("Horizon"))
            {
                //a 16 bit camera which can pad data to 4095 from 65531.
                //if its not padded then we're going to see artifacts
                //based off the range being 65535.
                //so if not padded, we set limit to a low level
                if (this.app.ActiveCamera.CameraSpecificOptions.PadData.HasOption.Value
                    && !this.app.ActiveCamera.CameraSpecificOptions.PadData.Value.Value)
                {
                    this.ImageHistogram.XMax.Value = 4095.0;
                }
                else
                {
                    this.ImageHistogram.XMax.Value = 65535.0;
                }
            }
        }
    }

    public ISmartToggle TakeImage { get; }

    public ISmartToggle LoopExposure { get; }

    public ISmartAction LoadRawImage { get; }
    public ISmartAction RevertToRealCamera { get; }

    public ISmartAction LoadDarkFrame { get; }
    public ISmartAction SetCurrentImageAsDarkFrame { get; }    
    public ISmartAction ClearDarkFrame { get; }

    public ISmartRangeInt MedianFilterWindow { get; }

    public bool MedianFilter 
    {
      get { return this.app.Processing.MedianFilter.Value; }
      set { this.app.Processing.MedianFilter.Value = value; }
    }

    public ISmartRangeDouble MedianNumSD { get; }

    public ISmartRangeInt GaussianFilterWindow { get; }

    public bool GaussianFilter
    {
      get { return this.app.Processing.GaussianFilter.Value; }
      set { this.app.Processing.GaussianFilter.Value = value; }
    }

    public ISmartRangeInt VarianceFilterWindow { get; }


    public bool VarianceFilter
    {
      get { return this.app.Processing.VarianceFilter.Value; }
      set { this.app.Processing.VarianceFilter.Value = value; }
    }


    public bool DarkSubtraction
    {
      get { return this.app.Processing.DoDarkSubtraction.Value; }
      set { this.app.Processing.DoDarkSubtraction.Value = value; }
    }

    public ISmartRangeInt DarkFrameOffset { get; }


    public bool HotPixelRemoval
    {
      get { return this.app.Processing.DoHotPixelRemoval.Value; }
      set { this.app.Processing.DoHotPixelRemoval.Value = value; }
    }


    public HotPixelSensitivity HPS
    {
      get { return this.app.Processing.HPS.Value; }
      set { this.app.Processing.HPS.Value = value; }
    }

    public IEnumerable<HotPixelSensitivity> HpsOptions {
      get {
          // Lists every HotPixelSensitivity value for a picker bound to HPS, so a new enum member
          // shows up here with no further change.
          return Enum.GetValues(typeof(HotPixelSensitivity)).Cast<HotPixelSensitivity>();
      }
    }

    public System.Windows.Input.ICommand ViewImage { get; }

    public System.Windows.Input.ICommand ViewDark { get; }

    public System.Windows.Input.ICommand ViewProcessed { get; }

    /// <summary>
    /// Only one of the three style properties returns the green style at a time, because each
    /// compares the single ActiveImageType value against a different member.
    /// </summary>
    public string ImageButtonStyle 
    {
      get { return this.app.ActiveImageType.Value == ActiveImageType.Image ? "GreenBorderStyle" : "RedBorderButtonStyle"; }
    }

    public string DarkButtonStyle
    {
      get { return this.app.ActiveImageType.Value == ActiveImageType.Dark ? "GreenBorderStyle" : "RedBorderButtonStyle"; }
    }

    public string ProcessedButtonStyle
    {
      get { return this.app.ActiveImageType.Value == ActiveImageType.Processed ? "GreenBorderStyle" : "RedBorderButtonStyle"; }
    }


    public string PixelValue
    {
        // Pads to five digits and rounds any fraction: 42 gives "00042", and 123456 stays
        // "123456".
        get { return string.Format("{0:00000}", this.ImageViewer.MouseImageValue.Value); }
    }

    public string FPS
    {
        // Always shows at least three integer digits and exactly two decimals, so 7.5 gives
        // "007.50".
        get { return string.Format("{0:000.00}", this.app.ActiveCamera.FastModeFPS.Value); }
    }

    public string Temp
    {
        get
        {
            // For example, -5.25 gives "-05.25°C"; the unit is appended outside the format string.
            return string.Format("{0:00.00}", this.app.ActiveCamera.CoolingControl.Temperature.Value) + "°C";
        }
    }

    public bool FPSVisible
    {
        // True only when looping (live-stream mode, set by LoopExposure) and the fast
        // exposure option are both active; any other combination hides the FPS readout.
        get { return this.app.ActiveCamera.ExposureMode.Value == CameraExposureMode.LiveStream &&
                     this.app.ActiveCamera.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast; }
    }

    public bool Force9MP
    {
        get { return this.app.Settings.Force9MP.Value; }
        set
        {
            this.app.Settings.Force9MP.Value = value;
        }
    }

    /// <summary>
    /// Runs on Force9MP changes and when camera handles are set, and leaves cameras whose name
    /// contains neither substring untouched. For the others it sets the camera subframe, then
    /// matches the viewer's dimensions and resizes the viewer. Subframe must be a SubframeHolder
    /// wrapping a Subframe, or the cast chain throws.
    /// </summary>
    private void SetForce9MP()
    {
        //We only use this with the Apx60 and Apx26. At a later time it could be used in other cameras.
        if (this.app.ActiveCamera.Name.Value.Contains("Apx60") || this.app.ActiveCamera.Name.Value.Contains("Apx26"))
        {
            ((this.app.ActiveCamera.Subframe as SubframeHolder).SubFrame as Subframe)
                .Force9MP(Force9MP, this.app.ActiveCamera.NmrPixelsX.Value, this.app.ActiveCamera.NmrPixelsY.Value);
            if (Force9MP)
            {
                // Centres a 3000×3000 window using integer halves: a 6000×4000 sensor gives origin
                // (1500, 500). Both dimensions must be at least 3000.
                this.app.ImageViewer.UpdateCameraDimensions((this.app.ActiveCamera.NmrPixelsX.Value / 2) - 1500,
                                                            (this.app.ActiveCamera.NmrPixelsY.Value / 2) - 1500,
                                                            3000, 3000);
            }
            else
            {
                // With the crop off, the viewer gets the full sensor from origin (0, 0).
                this.app.ImageViewer.UpdateCameraDimensions(0, 0, this.app.ActiveCamera.NmrPixelsX.Value,
                                                             this.app.ActiveCamera.NmrPixelsY.Value);
            }
            // Resize runs after either branch so the viewer picks up the new dimensions.
            this.app.ImageViewer.Resize.Action.Perform();
        }
    }

    public bool APXConnected
    {
        get
        {            
            // Uses the same name test as SetForce9MP, so it is true exactly for the cameras that
            // method acts on, and it is refreshed when handles are set.
            return this.app.ActiveCamera.Name.Value.Contains("Apx60") || this.app.ActiveCamera.Name.Value.Contains("Apx26");
        }  
    }

    public IxvaVexAppSettingsVM AppSettings { get; }

    public InfoDisplayVM AppInfo { get; }

    public InfoDisplayVM Stats { get; }

    public DebugIOLinesVM DebugIOLines { get; }

    public DemoAppImageSettingsVM DemoAppImageSettingsVM { get; }

    public DemoAppImageSaverVM ImageSaverVM { get; }

    public SubframeDisableVM SubframeDisableVM { get; }

    public bool HasExternalTrigger
    {
        get { return this.app.ActiveCamera.ExternalTriggerControl.HasExternalTrigger.Value; }
    }

    public ISmartToggle ArmTriggerToggle
    {
        //the desired way of controlling an externally triggered camera.
        get { return this.app.ActiveCamera.ExternalTriggerControl.ExternalTriggerArmed; }
    }

    public bool ShowFineHistControl
    {
        get { return true; }
    }

    public bool ShowStats
    {
        get { return false; }
    }

    public bool ShowProcessingOptions
    {
        get { return true; }
    }

    public bool SensorPower
    {
        // Reads and writes the option's inner value directly; bindings learn of changes through
        // the registration on SonyIMXSensorIsPowered.Value in the constructor.
        get { return this.app.ActiveCamera.CameraSpecificOptions.SonyIMXSensorIsPowered.Value.Value; }
        set { this.app.ActiveCamera.CameraSpecificOptions.SonyIMXSensorIsPowered.Value.Value = value; } 
    }

    public bool SensorPowerVis
    {
        get { return false; } // this isn't a real option for a Gen 2, turns out the 9mp cameras cant turn it off
    }
}
}
