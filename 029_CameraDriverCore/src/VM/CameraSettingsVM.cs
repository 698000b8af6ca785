/*
 * Builds the view model behind a camera settings panel. A private settings object collects the
 * camera's handlers (preview, column repair, readout and preset modes, gain, offset, cooling
 * power, exposure speed), and a SettingsEditor wraps it. The outer class refreshes that editor
 * whenever connection, status, preset, readout mode or option availability changes, and installs a
 * visibility or enabled function for each property. Gain and offset also keep private integer
 * ranges in step with the camera in both directions. When the camera's handles are set, Regen
 * rebuilds the exposure-speed choices and regenerates the editor.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ArtemisDLL.NET;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;

namespace CameraDriver.Core.VM
{
    public class CameraSettingsVM : VMBaseCore
    {
        /// <summary>
        /// Holds the handlers the SettingsEditor shows; the listeners it adds through BaseListener
        /// are set up once, in the constructor.
        /// </summary>
        private class SettingsClass : BaseListener
        {
            private ICamera2 camera;

            public SettingsClass(ICamera2 camera)
            {
                this.camera = camera;

                var cso = camera.CameraSpecificOptions;

                Preview = camera.PreviewModeControl.Preview;
                CDC = camera.ColumnRepair.FixColumns;
                PadData = cso.PadData.Value;
                EvenIllum = cso.EvenIllumination.Value;
                BitSendMode = cso.BitSendMode.Value;
                ReadoutMode = cso.E2VReadoutMode.Value;
                // Starts as a holder with value 0; SetExposureSpeed later gives it the handler
                // that Regen builds.
                exposureMode = new SmartHandlerOptionsHolder<ushort>(0);
                Offset_ = cso.E2VOffsetADC1.Value;
                Gain = cso.CustomGain.Value;
                Offset = cso.CustomOffset.Value;
                CoolingPower = camera.CoolingControl.SetPoint;
                Preset = cso.GOPresetMode.Value;
                

                // Preset edits are written straight into the camera's GOPresetMode value.
                this.AddListen(Preset, v =>
                                           {
                                               cso.GOPresetMode.Value.Value = v;
                                           });

                // By the argument order used in AssertMinMax, this is min 1, max 60, value 1, step
                // 1; AssertMinMax replaces the bounds once the camera reports its own.
                gain = SmartRangeInt.CreateLinear(1, 60, 1, 1);
                // Two-way link: local edits go to the camera through SetGain, while changes to the
                // camera's value, min or max are copied back through AssertValue and AssertMinMax.
                this.AddListen(gain.Value, v => SetGain(v));
                this.AddListen(cso.CustomGain.Value.Value, () => AssertValue(cso.CustomGain, gain));
                this.AddListen(cso.CustomGain.Value.Min,  () => AssertMinMax(cso.CustomGain, gain));
                this.AddListen(cso.CustomGain.Value.Max,  () => AssertMinMax(cso.CustomGain, gain));

                offset = SmartRangeInt.CreateLinear(1, 60, 1, 1);
                this.AddListen(offset.Value, v => SetOffset(v));
                this.AddListen(cso.CustomOffset.Value.Value, () => AssertValue(cso.CustomOffset, offset));
                this.AddListen(cso.CustomOffset.Value.Min, () => AssertMinMax(cso.CustomOffset, offset));
                this.AddListen(cso.CustomOffset.Value.Max, () => AssertMinMax(cso.CustomOffset, offset));

                // Any exposure-mode change is written into the camera's ExposureSpeed value,
                // whichever handler the holder currently wraps.
                this.AddListen(exposureMode, (expMode) =>
                {
                    camera.CameraSpecificOptions.ExposureSpeed.Value.Value = expMode;
                });
            }

            public void SetExposureSpeed(ISmartHandlerOptions<ushort> exposureMode)
            {
                this.exposureMode.SetHandler(exposureMode);
            }

            #region gain
            /// <summary>
            /// Passes the double through Equation.ClosestUShort and stores it as an int in the
            /// camera's custom gain; the result is always true.
            /// </summary>
            private bool SetGain(double gain)
            {
                camera.CameraSpecificOptions.CustomGain.Value.Value.Value = (int) Equation.ClosestUShort(gain);
                return true;
            }

            private bool SetOffset(double offset)
            {
                camera.CameraSpecificOptions.CustomOffset.Value.Value.Value = (int) Equation.ClosestUShort(offset);
                return true;
            }

            private void AssertMinMax(ICameraSpecificOptionUShortRange option, SmartRangeInt range)
            {
                // Reapplies the camera's min and max while keeping the current local value, with
                // step 1.
                range.SetLinear(option.Value.Min.Value, option.Value.Max.Value, range.Value.Value, 1);
            }

            private void AssertValue(ICameraSpecificOptionUShortRange option, SmartRangeInt range)
            {
                // Copies the camera's current value into the local range.
                range.Value.Value = option.Value.Value.Value;
            }
            #endregion

            public ISetableSmartHandler<bool> Preview{get;private set;}
            public ISetableSmartHandler<bool> CDC{get;private set;}
            public ISetableSmartHandler<bool> PadData{get;private set;}
            public ISetableSmartHandler<bool> EvenIllum{get;private set;}
            public ISmartHandlerOptions<ushort> ReadoutMode{get;private set;}
            public ISmartHandlerOptions<ushort> ExposureMode
            {
                get { return exposureMode; }
            }
            public ISetableSmartHandler<CameraSpecificOptionsBitSendMode> BitSendMode{get;private set;}
            public ISmartHandlerOptions<ushort> Preset{get;private set;}
            public ISmartRangeInt Gain{get;private set;}
            public ISmartRangeInt Offset{get;private set;}
            public ISmartRangeInt Offset_{get;private set;}
            public ISmartRangeInt CoolingPower {get;private set;}

            /// <summary>
            /// These ranges stay private; the public Gain and Offset properties hold the camera's
            /// own ranges.
            /// </summary>
            SmartRangeInt gain;
            SmartRangeInt offset;

            SmartHandlerOptionsHolder<ushort> exposureMode;
        }

        private ICamera2 camera;
        private SmartHandler<bool> expSpeedEnabled;

        /// <summary>
        /// Order matters: sc must exist before the editor that wraps it, and expSpeedEnabled before
        /// SetEnabledAndVis, which passes it as an enabled function.
        /// </summary>
        public CameraSettingsVM(ICamera2 camera)
            : base(null)
        {
            this.camera = camera;
            var cso = camera.CameraSpecificOptions;

            sc = new SettingsClass(camera);
            Settings = new SettingsEditor(sc, true, null);
            CoolingOnOffToggle = camera.CoolingControl.OnOffSwitch;

            this.AddFireChange(camera.CoolingControl.PowerBased, ()=>CoolingPowerVisibility);
            // A preset change refreshes the editor and is also written back to the camera by
            // AssertMode.
            this.AddListen(cso.GOPresetMode.Value, v => Settings.RefreshValues());
            this.AddListen(cso.GOPresetMode.Value, a => AssertMode((CameraSpecificOptionsGOPresetMode) a));
            this.AddListen(camera.Connection.IsConnected, ()=>Settings.RefreshValues());
            this.AddListen(cso.CustomGain.HasOption, ()=>Settings.RefreshValues());
            this.AddListen(cso.CustomOffset.HasOption, ()=>Settings.RefreshValues());
            this.AddListen(cso.ExposureSpeed.Value, ()=>Settings.RefreshValues());
            this.AddListen(cso.ExposureSpeed.HasOption, ()=>Settings.RefreshValues());
            this.AddListen(cso.E2VReadoutMode.Value, ()=>Settings.RefreshValues());

            // Starts enabled; OnCameraStatusChanged sets it from the camera status after that.
            expSpeedEnabled = new SmartHandler<bool>(true);

            // NOTE we refresh not just on status but also on whether the custom exp speed is there or not
            this.AddListen(camera.Status, OnCameraStatusChanged);
            this.AddListen(camera.Status, Settings.RefreshValues);
            // Regen runs each time the camera's handles are set, so the exposure-speed choices
            // follow the connected camera.
            this.AddListen(camera.HandlesSet, Regen);

            SetEnabledAndVis();
        }

        /// <summary>
        /// The exposure-speed choices are the first two option strings, and only when at least two
        /// exist. With three options, only the first two are offered; with fewer than two, the list
        /// is empty. The new options object wraps the camera's ExposureSpeed value handler. The
        /// editor types are then regenerated and the visibility functions installed again.
        /// </summary>
        private void Regen()
        {
            SimpleArray<string> exposureSpeedOptions;
            if (camera.CameraSpecificOptions.ExposureSpeed.Value.Options.Count >= 2)
            {
                exposureSpeedOptions = new SimpleArray<string>();
                exposureSpeedOptions.Add(camera.CameraSpecificOptions.ExposureSpeed.Value.Options[0], true);
                exposureSpeedOptions.Add(camera.CameraSpecificOptions.ExposureSpeed.Value.Options[1], true);
            }
            else
            {
                exposureSpeedOptions = new SimpleArray<string>();

            }
            sc.SetExposureSpeed(new SmartHandlerOptions<ushort>(camera.CameraSpecificOptions.ExposureSpeed.Value.Value, exposureSpeedOptions));            
            Settings.RegenTypes();
            SetEnabledAndVis();
        }

        /// <summary>
        /// Simple items are shown when a single availability handler is true. Preset, gain, offset
        /// and Offset_ instead use lambdas that combine availability with whether the camera family
        /// is HX, passed as the isE2V argument.
        /// </summary>
        private void SetEnabledAndVis()
        {
            var cso = camera.CameraSpecificOptions;

            // preview is not settable (e.g. always in shot mode)
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISetableSmartHandler<bool>>>)(()=>sc.Preview)), camera.PreviewModeControl.HasPreview);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISetableSmartHandler<bool>>>)(()=>sc.CDC)), camera.ColumnRepair.HasColumnRepair);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISetableSmartHandler<bool>>>)(()=>sc.PadData)), cso.PadData.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISetableSmartHandler<bool>>>)(()=>sc.EvenIllum)), cso.EvenIllumination.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISetableSmartHandler<CameraSpecificOptionsBitSendMode>>>)(()=>sc.BitSendMode)), cso.BitSendMode.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartHandlerOptions<ushort>>>)(()=>sc.ExposureMode)), cso.ExposureSpeed.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartRangeInt>>)(() => sc.CoolingPower)), camera.CoolingControl.PowerBased);
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartHandlerOptions<ushort>>>)(()=>sc.ReadoutMode)), cso.E2VReadoutMode.HasOption);
            // The preset is shown only when the option exists and the family is not HX.
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartHandlerOptions<ushort>>>)(()=>sc.Preset)), ()=>GOPresetVisible(cso.GOPresetMode.HasOption, camera.CameraFamily.Value == ArtemisCameraFamily.HX));
            // Gain and offset require the option. On non-HX cameras they show only when the preset
            // is Custom; on HX cameras, only when the readout mode is Preview.
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartRangeInt>>)(()=>sc.Gain)), ()=>GainOffsetVisible(cso.CustomGain, camera.CameraFamily.Value == ArtemisCameraFamily.HX));
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartRangeInt>>)(()=>sc.Offset)), ()=>GainOffsetVisible(cso.CustomOffset, camera.CameraFamily.Value == ArtemisCameraFamily.HX));
            // Offset_ is shown only on HX cameras whose readout mode is not Preview, which is the
            // opposite of gain and offset on HX.
            Settings.SetVisibilityFunction(Tools.GetPropertyName((Expression<Func<ISmartRangeInt>>)(()=>sc.Offset_)), ()=>ADC1SettingsVisible(cso.E2VReadoutMode, camera.CameraFamily.Value == ArtemisCameraFamily.HX));
            // Exposure mode can be edited only while expSpeedEnabled is true.
            Settings.SetEnabledFunction(Tools.GetPropertyName((Expression<Func<ISmartHandlerOptions<ushort>>>)(()=>sc.ExposureMode)), expSpeedEnabled);
        }

        private void OnCameraStatusChanged()
        {
            // Exposure speed can be edited only in Standby. The update is fired explicitly so that
            // listeners re-evaluate.
            expSpeedEnabled.Value = camera.Status.Value == CameraStatus.Standby;
            expSpeedEnabled.FireUpdated();
        }

        private bool GOPresetVisible(ISmartHandler<bool> hasOption, bool isE2V)
        {
            if (!hasOption.Value) return false;

            if (isE2V) return false;

            return true;
        }

        private bool GainOffsetVisible(ICameraSpecificOptionUShortRange option, bool isE2V)
        {
            if (!option.HasOption.Value) return false;

            if (!isE2V)
            {
                // The option's ushort value is compared with the enum cast to int.
                return camera.CameraSpecificOptions.GOPresetMode.Value.Value == (int) CameraSpecificOptionsGOPresetMode.Custom;
            }
            else
            {
                return camera.CameraSpecificOptions.E2VReadoutMode.Value.Value == (int) CameraSpecificOptionsE2VReadoutMode.Preview;
            }
        }

        private bool ADC1SettingsVisible(ICameraSpecificOptionSettableUShort readoutMode, bool isE2V)
        {
            if (!readoutMode.HasOption.Value) return false;
            
            if (isE2V)
            {
                return readoutMode.Value.Value != (int) CameraSpecificOptionsE2VReadoutMode.Preview;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The change notice for this property is fired by the AddFireChange on PowerBased in the
        /// constructor.
        /// </summary>
        public bool CoolingPowerVisibility
        {
            get
            {
                return camera.CoolingControl.PowerBased.Value;
            }
        }

        /// <summary>
        /// Writes the received mode as a ushort back into the camera's GOPresetMode value.
        /// </summary>
        private void AssertMode(CameraSpecificOptionsGOPresetMode mode)
        {
            camera.CameraSpecificOptions.GOPresetMode.Value.Value = (ushort) mode;
        }

        #region properties
        /// <summary>
        /// The on-off switch for the cooling control (if the option is available to use)
        /// </summary>
        public ISmartToggle CoolingOnOffToggle { get; private set; }


        /// <summary>
        /// The settings editor - call CreateEditableCollection or CreateReadableCollection to generate
        /// the GUI view (if required) for the particular collection.
        /// </summary>
        public SettingsEditor Settings { get; private set; }
        #endregion
    
        private SettingsClass sc;
    }
}
