/*
 * Builds the exposure-settings panel for a camera. The inner SettingsClass exposes the camera's
 * handlers as properties: exposure time, binning, gain/offset presets, HDR, readout and fast
 * modes. A SettingsEditor renders these properties, keyed by property name through
 * Tools.GetPropertyName. The outer class gives each property a visibility rule and an enabled
 * rule; a rule can be a fixed bool, a smart handler or a lambda. It also listens to camera and
 * option handlers so the editor refreshes when they change. When HandlesSet fires, Regen rebuilds
 * the name-dependent tooltips and the editor types, then reapplies the rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixsalin.Core.Control;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    /// <summary>
    /// The allow*, hideFastMode and production flags are set once at construction. SetEnabledAndVis
    /// reads them each time it runs.
    /// </summary>
    public class ExposureSettingsVM : BaseListener
    {

        ICamera2 camera;
        ICameraSpecificOptions cso;
        SettingsClass sc;

        bool allowPreview;
        bool allowPadData;
        bool allowEvenIll;
        bool allowPowerSaveDuringLongExp;
        bool hideFastMode;
        bool production;

        /// <summary>
        /// True only when ShowPowerSaveDuringLongExposure is set and the camera reports the option.
        /// ShowPowerSaveDuringLongExposure starts false, so the setting is hidden until it is
        /// switched on.
        /// </summary>
        SmartBoolHandlerAND powerSaveDuringLongExposureIsVisible;
        /// <summary>
        /// Goes false while a speed-2 exposure is starting or streaming (see
        /// OnCameraStatusChanged). A new instance is created on each SetEnabledAndVis call.
        /// </summary>
        SmartHandler<bool> fastModeSettingsEnabled;
        SmartHandler<bool> basicExposureSettingsEnabled;

        public SettingsEditor Settings { get; private set; }
        public ISetableSmartHandler<bool> IsEnabled { get; private set; }
        public ISetableSmartHandler<bool>  ShowPowerSaveDuringLongExposure { get; private set; }
        public ISetableSmartHandler<bool> ShowSonyIMXA3V3Settings { get; private set; }
        public ExposureSettingsVM(  ICamera2 camera, 
                                    bool allowPreview = true, 
                                    bool allowPadData = true,
                                    bool allowEvenIll = true,
                                    bool allowPowerSaveDuringLongExp = false,
                                    bool hideFastMode = false,
                                    bool production = false)
        {
            this.camera = camera;
            this.cso = camera.CameraSpecificOptions;
            // sc must exist before the editor is built, because the editor reads its properties.
            // The GetPropertyName lambdas below also refer to this same instance.
            sc = new SettingsClass(camera, production);
            IsEnabled = new SmartHandler<bool>(true);

            this.ShowPowerSaveDuringLongExposure = new SmartHandler<bool>(false);
            this.ShowSonyIMXA3V3Settings = new SmartHandler<bool>(false);

            this.powerSaveDuringLongExposureIsVisible = new SmartBoolHandlerAND(this.ShowPowerSaveDuringLongExposure, cso.PowerSaveDuringLongExposure.HasOption);

            // ExposureMode and Preset have no entry here. Their tooltips depend on the camera name
            // and are set in Regen.
            var tooltip = CreateTooltipDict();
            this.Settings = new SettingsEditor(sc, true, tooltip);


            // These flags must be stored before SetEnabledAndVis runs, since it reads them.
            this.allowPreview = allowPreview;
            this.allowPadData = allowPadData;
            this.allowEvenIll = allowEvenIll;
            this.allowPowerSaveDuringLongExp = allowPowerSaveDuringLongExp;
            this.hideFastMode = hideFastMode;
            this.production = production;

            // Listeners
            AddListen(cso.GOPresetMode.Value, Settings.RefreshValues);
            AddListen(cso.HDRMode.HasOption, Settings.RefreshValues);
            // Selecting exposure speed 2 forces HDR off. The HDRMode.Value listener below then
            // refreshes the editor.
            AddListen(cso.ExposureSpeed.Value, SetHDR);            
            AddListen(cso.ExposureSpeed.Value, Settings.RefreshValues);
            AddListen(cso.ExposureSpeed.HasOption, Settings.RefreshValues);
            AddListen(sc.PresetGain, Settings.RefreshValues);
            AddListen(camera.Connection.IsConnected, Settings.RefreshValues);
            // On HandlesSet the editor is fully regenerated rather than only refreshed.
            AddListen(camera.HandlesSet, Regen);
            AddListen(camera.ExposureTime.Value, Settings.RefreshValues);
            AddListen(cso.HDRMode.Value, Settings.RefreshValues);

            SetEnabledAndVis();         // LAST            

        }



        /// <summary>
        /// Recomputes the tooltips from the current camera name, then regenerates the editor's
        /// types. It then reapplies the rules, so rules given as fixed values are evaluated again.
        /// </summary>
        private void Regen()
        {
            Settings.ReplaceTooltip(Tools.GetPropertyName(() => sc.ExposureMode), GetExposureModeTooltip(this.camera.Name.Value));
            Settings.ReplaceTooltip(Tools.GetPropertyName(() => sc.Preset), GetPresetTooltip(this.camera.Name.Value));
            Settings.RegenTypes();
            SetEnabledAndVis();
        }

        /// <summary>
        /// Rules given as a plain bool, such as the "VS" name checks, are computed once per call
        /// and change only when this method runs again. Handler and lambda rules follow later
        /// changes. Each call also creates new enabled handlers and adds another camera.Status
        /// listener.
        /// </summary>
        private void SetEnabledAndVis()
        {            
            // *Setable
            //  Preview*
            //  PadData
            //  E2VReadoutMode
            //  *HDRMode
            //  Dark*
            //  CDC*
            //  EvenIllum
            //  *E2VGainADC1
            //  *E2VOffsetADC1
            //  PowerSaveDuringLongExp
            //  ExposureMode
            //  BitSendMode
            //  *GOPreset

            // *NonSetable
            //  CameraGain
            //  CameraOffset
            //  ** custom vis
            //  GOPresetLow.Gain
            //  GOPresetLow.Offset
            //  GOPresetMed.Gain
            //  GOPresetMed.Offset
            //  GOPresetHigh.Gain
            //  GOPresetHigh.Offset
            //  CustomGainOffset.Gain
            //  CustomGainOffset.Offset

            //Setables

            if (allowPreview)
            {
                // Preview shows only if the caller allows it and the camera reports preview
                // support.
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Preview), camera.PreviewModeControl.HasPreview);
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Preview), false);
            }
            // Dark and CDC have no caller flag; they follow the camera's own capability handlers.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Dark), camera.DarkModeControl.CanControl);

            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.CDC), camera.ColumnRepair.HasColumnRepair);
            
            //SetPadData
            if (allowPadData)
            {
                // PadData shows only if the caller allows it and the camera offers the option.
                // EvenIllum below follows the same pattern.
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PadData), cso.PadData.HasOption);
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PadData), false);
            }
            //SetEvenIll
            if (allowEvenIll)
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.EvenIllum), cso.EvenIllumination.HasOption);
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.EvenIllum), false);
            }



            //sc.PresetGain
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PresetGain), () => cso.GOPresetMode.Value.Value != 0 && !(cso.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.CombinedGain));
            //sc.PresetOffset
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PresetOffset), () => cso.GOPresetMode.Value.Value != 0 && !(cso.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.CombinedGain));


            // ** Non Setables
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.CameraGain), camera.Name.Value.Contains("VS"));
            // CameraGain and CameraOffset show only when the camera name contains "VS" at the time
            // of this call.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.CameraOffset), camera.Name.Value.Contains("VS"));

            // CameraGain and CameraOffset can be edited only while the camera is in Standby.
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.CameraGain), () => camera.Status.Value == CameraStatus.Standby);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.CameraOffset), () => camera.Status.Value == CameraStatus.Standby);




            //SetPowerSave
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PowerSaveLongExp), powerSaveDuringLongExposureIsVisible);
            // hideFastMode
            if (hideFastMode)
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.ExposureMode), false);  // fast mode
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.BitSendMode), false);  // bitsendmode

                // The hidden options are also forced to ExposureSpeed 0 and 16-bit send mode, so a
                // previously chosen value does not stay active unseen. This write happens on every
                // call, including calls from Regen.
                cso.ExposureSpeed.Value.Value = 0;

                cso.BitSendMode.Value.Value = CameraSpecificOptionsBitSendMode.Bit16Mode;
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.ExposureMode), cso.ExposureSpeed.HasOption);  // fast mode
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.BitSendMode), cso.BitSendMode.HasOption);  // bitsendmode
            }

            // Outside production mode, BinningY is hidden because SettingsClass copies each X
            // binning change into Y binning.
            if (!production)
            {
                // binning Y
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.BinningY), false);
            }

            // HDR shows only when the option exists, the sensor is a KAF8300 and the exposure
            // speed is not 2.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.HDRMode), () => ShowHDR(cso.HDRMode.HasOption, camera.SensorName.Value == ArtemisSensorName.KAF8300));
            // Evaluating this rule has a side effect: at speed 2, HDRModeEnabled writes HDR Off.
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.HDRMode), () => HDRModeEnabled());

            // Preset is hidden for names containing "TE-" and while HDR is CombinedGain.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Preset), () => ShowPreset(cso.GOPresetMode.HasOption, camera.Name.Value.Contains("TE-")));
            // For "TE-" cameras with the options present, Gain/Offset and Gain_/Offset_ alternate.
            // At speed 2 Gain/Offset show and Gain_/Offset_ hide; at any other speed it is the
            // reverse. For other cameras, Gain/Offset show only with preset 0 and no CombinedGain,
            // and Gain_/Offset_ never show.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Gain), () => GainOffsetVisible(cso.CustomGain, camera.Name.Value.Contains("TE-")));
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Offset), () => GainOffsetVisible(cso.CustomOffset, camera.Name.Value.Contains("TE-")));
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Gain_), () => ADC1SettingsVisible(cso.ExposureSpeed, camera.Name.Value.Contains("TE-")));
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Offset_), () => ADC1SettingsVisible(cso.ExposureSpeed, camera.Name.Value.Contains("TE-")));
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.ReadoutMode), camera.CameraSpecificOptions.E2VReadoutMode.HasOption);

            // enabled/disabled
            fastModeSettingsEnabled = new SmartHandler<bool>(true);

            basicExposureSettingsEnabled = new SmartHandler<bool>(true);


            // While fastModeSettingsEnabled is false, these mode, binning, timing and preset
            // settings are locked.
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.ExposureMode), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.BitSendMode), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Binning), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.BinningY), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.ExposureTime), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Preset), fastModeSettingsEnabled);

            // HDRMode gets a second enabled rule here, after the HDRModeEnabled lambda set above.
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.HDRMode), basicExposureSettingsEnabled);

            // Status changes drive the switch into and out of streaming for fast mode, and the
            // lock above.
            AddListen(camera.Status, OnCameraStatusChanged); //Set fast mode enabled

            


            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Gain), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Offset), fastModeSettingsEnabled);
            // ExposureTime, Binning, BinningY, Preset, Gain and Offset get a second enabled rule
            // from the public IsEnabled handler. EvenIllum depends on IsEnabled alone.
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.ExposureTime), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Binning), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.BinningY), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Preset), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Gain), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Offset), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.EvenIllum), IsEnabled);

        }

        /// <summary>
        /// Acts only when ExposureSpeed is available and set to 2. When an exposure is about to
        /// start, the camera switches to LiveStream and the fast-mode settings lock. Back in
        /// Standby they unlock first, then the camera returns to SingleImage. Any other status or
        /// speed only refreshes the editor.
        /// </summary>
        void OnCameraStatusChanged()
        {
            if (cso.ExposureSpeed.HasOption.Value && cso.ExposureSpeed.Value.Value == 2 && camera.Status.Value == CameraStatus.WaitingToStartExposure)
            {
                camera.ExposureMode.Value = CameraExposureMode.LiveStream;
                fastModeSettingsEnabled.Value = false;
            }

            if (cso.ExposureSpeed.HasOption.Value && cso.ExposureSpeed.Value.Value == 2 && camera.Status.Value == CameraStatus.Standby)
            {
                fastModeSettingsEnabled.Value = true; 
                camera.ExposureMode.Value = CameraExposureMode.SingleImage;
            }
            
            Settings.RefreshValues();
        }

        #region Visibility Toggles
        /// <summary>
        /// Example: option present, name without "TE-", HDR CombinedGain returns false. The same
        /// case with HDR Off returns true.
        /// </summary>
        private bool ShowPreset(ISmartHandler<bool> hasOption, bool isE2V)
        {
            if (!hasOption.Value)
                return false;

            if (isE2V)
                return false;

            return !(cso.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.CombinedGain);
        }

        /// <summary>
        /// Example: option present, KAF8300 and speed 1 returns true; speed 2 returns false. This
        /// matches SetHDR, which turns HDR off at speed 2.
        /// </summary>
        private bool ShowHDR(ISmartHandler<bool> hasOption, bool isCameraAllowed )
        {
            if (!hasOption.Value)
                return false;
            return isCameraAllowed && !(cso.ExposureSpeed.Value.Value == 2);
            
        }

        /// <summary>
        /// Example: a "TE-" camera at speed 1 shows the ADC1 settings; at speed 2, or for any
        /// non-"TE-" camera, they are hidden.
        /// </summary>
        private bool ADC1SettingsVisible(ICameraSpecificOptionSettableUShort exposureSpeed, bool isE2V)
        {
            if (!exposureSpeed.HasOption.Value)
                return false;
            return isE2V && !(exposureSpeed.Value.Value == 2);
        }

        /// <summary>
        /// Non-"TE-" cameras show the option only with preset 0 and no CombinedGain, so preset 2
        /// returns false. "TE-" cameras show it only at speed 2, whatever the preset.
        /// </summary>
        private bool GainOffsetVisible(ICameraSpecificOptionUShortRange option, bool isE2V)
        {

            if (!option.HasOption.Value)
                return false;
            if (!isE2V)
                return cso.GOPresetMode.Value.Value == 0 && !(cso.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.CombinedGain);
            else
                return cso.ExposureSpeed.Value.Value == 2;
        }

        /// <summary>
        /// Serves as an enabled rule but also writes HDR Off at speed 2. Merely refreshing the
        /// editor can therefore change the camera's HDR mode.
        /// </summary>
        private bool HDRModeEnabled()
        {
            if (cso.ExposureSpeed.Value.Value == 2)
            {
                cso.HDRMode.Value.Value = CameraSpecificOptionsHDRMode.Off;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on every ExposureSpeed change, not only on editor refresh. Speeds other than 2
        /// leave HDR unchanged.
        /// </summary>
        private void SetHDR()
        {
            if (cso.ExposureSpeed.Value.Value == 2)
            {
                cso.HDRMode.Value.Value = CameraSpecificOptionsHDRMode.Off;
            }
        }

        #endregion


        /// <summary>
        /// Keys come from Tools.GetPropertyName on sc so they match the names the editor uses.
        /// Dictionary.Add throws on a duplicate key, so each property may appear once.
        /// </summary>
        private Dictionary<string, string> CreateTooltipDict()
        {
            var dict = new Dictionary<string, string>();

            dict.Add(Tools.GetPropertyName(() => sc.PadData), "If selected the data returned by the camera will be shifted into the upper bits of each pixel. This will provide better visibility but does not increase the bit depth of the data.");
            dict.Add(Tools.GetPropertyName(()=>sc.HDRMode), @"Provides a number of methods to return 16bit data from the camera.
Stretch: The 14 bit data will be shifted into the upper bits of a ushort the 
    lower two bits will be filled in uniformly.
CombinedExposure: Two exposures will be taken, one at the Exposure Time listed
    in the UI above and another 4 times as long. The shorter image will be shifted 
    into the upper 14 bits of the ushort and a blend point is then set between the 
    shorter and longer image
CombinedGain: Two exposures of the length listed in the UI will be taken with varying 
    gains. One with 4 times the intensity of the other. The image with lower intensity 
    will be shifted into the upper 14 bits of the ushort and a blend point is then set 
    between the lower and higher intensity image.
    NOTE: In this mode minimum exposure time is 80ms.
    In this mode the first image is taken with an offset of 0 and the second image is 
    taken with an offset of 200.");

            dict.Add(Tools.GetPropertyName(() => sc.Preview), "If selected the number of frames per second will increase at the cost of read noise.\nThis setting should only be used whilst focusing.");

            dict.Add(Tools.GetPropertyName(() => sc.BitSendMode), "Determines how the sensor data is packed when it is passed to the pc via USB.\nUse bit 16 mode if you have low powered CPU.\nUse bit 12 mode when you have a fast CPU.");
            return dict;
        }

        /// <summary>
        /// Checks run in order. Names containing "ChemiMOS", "Apx" or "TFS" take priority over
        /// "TE-", and any other name gets the generic text. A null name throws on Contains.
        /// </summary>
        private string GetExposureModeTooltip(string name)
        {
            if (name.Contains("ChemiMOS") || name.Contains("Apx") || name.Contains("TFS"))
                return ("Allows you to set the sensor into different " +
                "imaging modes." +
                "\nLong Exposure: Uses a global shutter and should be used for any exposure " +
                "greater than 10 seconds." +
                "\nShort Exposure: Uses a rolling shutter and should be used with any exposure " +
                "less than 10 seconds." +
                "\nFast: Sets the sensor into a continuous imaging mode allowing for up to 8 frames per second." +
                "\nAuto: Switches between Long & Short Exposure mode based on your Exposure Time.");

            if (name.Contains("TE-"))
                return "Allows you to set the sensor into different imaging modes." +
                    "\nLow Noise: Read out of the sensor at the slowest rate but will provide the lowest read noise." +
                    "\nBalanced: Read out of the sensor at double the speed but introduces more read noise." +
                    "\nFast: Read out of the sensor at the fastest rate but will introduce the most read noise.";

            return "Allows you to set the sensor into different imaging modes." +
                "\nPowerSave: Provides the lowest read noise." +
                "\nNormal: Provides something." +
                "\nFast: Sets the sensor into a continuous imaging mode providing the highest number of frames per second." +
                "\nPlease consult the cameras documentation for the maximum FPS.";
        }

        /// <summary>
        /// Only names containing "ChemiMOS" get the alternative preset labels; every other name
        /// gets the Low/Med/High text.
        /// </summary>
        private string GetPresetTooltip(string name)
        {
            if (name.Contains("ChemiMOS"))
            {
                return ("Custom allows you to manually set your gain and offset preset levels below" +
                "\nMaximise Full Well: Allows you to see the full dynamic range of the sensor." +
                "\nOptimise Sensitivity: Provides lower read noise whilst still retaining an acceptable dynamic range." +
                "\nMinimise Read Noise: Will set the gain near it's maximum to provide the lowest read noise.");
            }
            else
            {
                return ("Custom allows you to manually set your gain and offset preset levels below." +
                "\nLow: Allows you to see the full dynamic range of the sensor" +
                "\nMed: Provides low read noise whilst still retaining an acceptable dynamic range" +
                "\nHigh:  Will set the gain near it's maximum to provide the lowest read noise\n");
            }
        }


        /// <summary>
        /// Holds the handlers taken from the camera and its options, so edits in the editor act on
        /// those handlers. The property names are the keys used by every rule and tooltip in the
        /// outer class.
        /// </summary>
        private class SettingsClass : BaseListener
        {
            ICamera2 camera;
            public SettingsClass(ICamera2 camera, bool production=false)
            {
                this.camera = camera;
                var cso = camera.CameraSpecificOptions;
                this.CameraGain = camera.CameraGain.Gain;
                this.CameraOffset = camera.CameraGain.Offset;
                this.ExposureTime = camera.ExposureTime;

                this.Binning = camera.XBin;
                this.BinningY = camera.YBin;

                this.Preview = camera.PreviewModeControl.Preview;
                this.Dark = camera.DarkModeControl.DarkMode;
                this.CDC = camera.ColumnRepair.FixColumns;
                this.PadData = cso.PadData.Value;
                this.HDRMode = cso.HDRMode.Value;
                this.EvenIllum = cso.EvenIllumination.Value;
                this.ExposureMode = cso.ExposureSpeed.Value;
                this.ReadoutMode = cso.E2VReadoutMode.Value;
                this.BitSendMode = cso.BitSendMode.Value;
                this.PowerSaveLongExp = cso.PowerSaveDuringLongExposure.Value;

                this.Gain_ = cso.E2VGainADC1.Value;
                this.Offset_ = cso.E2VOffsetADC1.Value;
                this.Preset = cso.GOPresetMode.Value;
                this.Gain = cso.CustomGain.Value;
                this.Offset = cso.CustomOffset.Value;
                // These holders start with value 0. UpdatePreset later points them at a preset's
                // gain and offset.
                presetGain = new SmartHandlerHolder<ushort>(0);
                presetOffset = new SmartHandlerHolder<ushort>(0);

                // Outside production, each X binning change is copied to Y; setting X to 2 sets Y
                // to 2.
                if (!production)
                    AddListen(this.Binning.Value, n => this.BinningY.Value.Value = n);
                // UpdatePreset runs only from these two listeners, when Preset or HDRMode changes.
                AddListen(this.Preset, UpdatePreset);
                AddListen(this.HDRMode, UpdatePreset);
            }
            /// <summary>
            /// Maps preset 1, 2 and 3 to the Low, Med and High gain/offset pairs. For 0 or any
            /// other value the holders keep their previous handler, so switching from 3 to 0 leaves
            /// them on the High pair.
            /// </summary>
            private void UpdatePreset()
            {
                switch (this.Preset.Value)
                {
                    case 1://lo
                        presetGain.SetHandler(camera.CameraSpecificOptions.GOPresetLow.Gain);
                        presetOffset.SetHandler(camera.CameraSpecificOptions.GOPresetLow.Offset);
                        break;
                    case 2://med
                        presetGain.SetHandler(camera.CameraSpecificOptions.GOPresetMed.Gain);
                        presetOffset.SetHandler(camera.CameraSpecificOptions.GOPresetMed.Offset);
                        break;
                    case 3://hi
                        presetGain.SetHandler(camera.CameraSpecificOptions.GOPresetHigh.Gain);
                        presetOffset.SetHandler(camera.CameraSpecificOptions.GOPresetHigh.Offset);
                        break;
                    default:
                        break;
                }
            }

                  public ISmartRangeTimeSpan ExposureTime { get; private set; }

            /// <summary>
            /// Binning is camera.XBin; BinningY is camera.YBin.
            /// </summary>
            public ISmartRangeInt Binning { get; private set; }

            public ISmartRangeInt BinningY { get; private set; }

            public ISetableSmartHandler<bool>  Preview { get; private set; }

            public ISetableSmartHandler<bool> Dark { get; private set; }

            public ISetableSmartHandler<bool> CDC { get; private set; }

            public ISetableSmartHandler<bool> PadData { get; private set; }

            public ISetableSmartHandler<CameraSpecificOptionsHDRMode>  HDRMode { get; private set; }

            public ISetableSmartHandler<bool> EvenIllum { get; private set; }

            /// <summary>
            /// ExposureMode is the ExposureSpeed option. The outer class treats value 2 as the
            /// streaming speed.
            /// </summary>
            public ISmartHandlerOptions<ushort> ExposureMode { get; private set; }

            public ISmartHandlerOptions<ushort> ReadoutMode { get; private set; }

            public ISetableSmartHandler<CameraSpecificOptionsBitSendMode> BitSendMode { get; private set; }

            public ISetableSmartHandler<bool> PowerSaveLongExp { get; private set; }
            
            /// <summary>
            /// Preset is GOPresetMode. Value 0 shows the custom Gain/Offset; values 1 to 3 select
            /// Low, Med and High.
            /// </summary>
            public ISmartHandlerOptions<ushort> Preset { get; private set; }

            SmartHandlerHolder<ushort> presetGain;
            /// <summary>
            /// Exposes the holder read-only. The outer class listens to PresetGain to refresh the
            /// editor.
            /// </summary>
            public ISmartHandler<ushort> PresetGain { get { return presetGain; } }
            SmartHandlerHolder<ushort> presetOffset;
            public ISmartHandler<ushort> PresetOffset { get { return presetOffset; } }

       //   Custom
            public ISmartRangeInt Gain { get; private set; }

            public ISmartRangeInt Offset { get; private set; }

            /// <summary>
            /// Gain_ and Offset_ come from E2VGainADC1 and E2VOffsetADC1, and show only for "TE-"
            /// cameras away from speed 2.
            /// </summary>
            public ISetableSmartHandler<bool> Gain_ { get; private set; }

            public ISmartRangeInt Offset_ { get; private set; }


            /// <summary>
            /// CameraGain and CameraOffset come from camera.CameraGain, separate from the
            /// option-based Gain and Offset.
            /// </summary>
            public ISmartRangeInt CameraGain { get; private set; }

            public ISmartRangeInt CameraOffset { get; private set; }
        }
    }
}
