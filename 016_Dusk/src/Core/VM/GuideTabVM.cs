/*
 * Builds the guide camera tab from one imager. It reuses the autoguider's start/stop toggles and
 * the show/hide toggles of the guide windows, and adds editors for exposure, subframe, cooling,
 * the filter wheel and the autoguider's own settings. A listener allows dithering to be enabled
 * only once calibration has run. Changes to camera connection and calibration progress are
 * forwarded as property changes so that a bound view refreshes.
 */
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class GuideTabVM : VMBaseCore
    {
        private IImager imager;
        private IAutoGuider autoGuider;

        public GuideTabVM(IImager imager, GuideVM guideVM, DisplayWindowVM guideDisplayVM)
        {
            this.imager = imager;
            // The autoguider is read from the imager once and kept, and every toggle and child
            // view model below is built from that same instance.
            this.autoGuider = imager.AutoGuider;
            TakeImage = autoGuider.TakeFullImageStartStop;
            Calibrate = autoGuider.CalibrateStartStop;
            AutoGuide = autoGuider.AutoGuideStartStop;
            GuideInfoVM = new GuideInfoVM(autoGuider);
            GuidePulseVM = new GuidePulseVM(autoGuider);
            ShowGuideWindow = guideVM.ShowHideToggle;
            ShowGuideDisplaySettings = guideDisplayVM.ShowHideToggle;
            ShowGuideInfo = GuideInfoVM.ShowHideToggle;
            ShowGuidePulse = GuidePulseVM.ShowHideToggle;

            // Seeded with the current calibration state so that Dither gets the right enabled
            // state before any change arrives; after that, the listener copies each new
            // HasCalibrated value into it.
            var canEnableDither = new SmartHandler<bool>(autoGuider.CalibrationInfo.HasCalibrated.Value);
            AddListen(
                autoGuider.CalibrationInfo.HasCalibrated,
                a => canEnableDither.Value = a,
                false
            );

            Settings = new SettingsEditor(autoGuider, true);
            // ManualPulseMS gets false as its visibility in the autoguider editor, and Dither's
            // enabled state follows canEnableDither.
            Settings.SetVisibilityFunction(() => autoGuider.ManualPulseMS, false);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => autoGuider.Dither), canEnableDither);

            ExposureSettings = new ExposureSettingsVM(imager.Camera, true, true, true, false, false, false);
            Subframe = new SubframeVM(imager.Camera.Subframe);
            Cooling = new CoolingControlVM(imager.Camera.CoolingControl, imager.Camera.CameraSpecificOptions);
            FilterWheel = new FilterWheelVM(imager.FilterWheel);

            // Each link pairs a source handler with a property below, so a change to the
            // connection, the calibration percent or the running flag is reported as a change to
            // HasGuideCamera, CalibrationProgress or ShowCalibrationProgress.
            AddFireChange(imager.Camera.Connection.IsConnected, () => HasGuideCamera);
            AddFireChange(autoGuider.CalibrationProgress.ProgressPercent, () => CalibrationProgress);
            AddFireChange(autoGuider.CalibrationProgress.IsRunning, () => ShowCalibrationProgress);
        }

        /// <summary>
        /// Builds a toggle whose on and off actions write true and false to the handler, both with
        /// the same label, and whose shown state starts from the handler's current value.
        /// </summary>
        private ISmartToggle CreateToggleFromSmartHandler(ISetableSmartHandler<bool> handler, string text)
        {
            SmartToggle t = new SmartToggle(() => handler.Value = true, text, () => handler.Value = false, text);
            t.SetIsOn(handler.Value);
            return t;
        }

        public bool HasGuideCamera { get { return imager.Camera.Connection.IsConnected.Value; } }

        public ISmartToggle TakeImage { get; private set; }

        public ISmartToggle Calibrate { get; private set; }

        public ISmartToggle AutoGuide { get; private set; }

        public ISmartToggle ShowGuideWindow { get; private set; }

        public ISmartToggle ShowGuideDisplaySettings { get; private set; }

        public ISmartToggle ShowGuideInfo { get; private set; }

        public ISmartToggle ShowGuidePulse { get; private set; }

        public SettingsEditor Settings { get; private set; }

        public ExposureSettingsVM ExposureSettings { get; private set; }

        public SubframeVM Subframe { get; private set; }

        public CoolingControlVM Cooling { get; private set; }

        public FilterWheelVM FilterWheel { get; private set; }

        public GuideInfoVM GuideInfoVM { get; private set; }

        public GuidePulseVM GuidePulseVM { get; private set; }

        /// <summary>
        /// The view receives an int, so the double percentage is reduced to a whole number through
        /// Equation.ClosestInt on every read.
        /// </summary>
        public int CalibrationProgress { get { return Equation.ClosestInt(autoGuider.CalibrationProgress.ProgressPercent.Value); } }

        /// <summary>
        /// The calibration progress display is shown only while calibration is running.
        /// </summary>
        public bool ShowCalibrationProgress { get { return autoGuider.CalibrationProgress.IsRunning.Value; } }
    }
}
