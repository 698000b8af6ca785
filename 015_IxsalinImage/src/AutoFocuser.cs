/*
 * Coordinates a camera and focuser for focusing. A mode (Idle, TakingFullImage or AutoFocus),
 * together with both connection states and the chosen AutoFocusType, decides in AssertMode whether
 * full images and autofocus may be started. Camera images enter through SetLatestImage, which
 * records that an image exists, computes a manual-focus FWHM when the type is Manual, and forwards
 * the image to the AutoFocusStateMachine. That machine ignores the image unless it is waiting for
 * one. The machine's Finished callback switches the autofocus toggle off and returns to Idle.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AutoFocuser : BaseTimeListener, IAutoFocuser, IAutoFocusSettings
    {
        private IFocuser focuser;

        private ICamera2 camera;
        private SmartHandler<Mode> mode;
        /// <summary>
        /// Set to true by the first image; autofocus stays disabled until then, and nothing here
        /// sets it back to false.
        /// </summary>
        private bool hasTakenImage;
        private SmartHandler<bool> canTakeFullImage;
        private SmartToggle takeFullImage;
        private SmartHandler<bool> canAutoFocus;
        private SmartHandler<bool> isAutoFocusing;
        private SmartToggle autoFocusStartStop;

        private AutoFocusStateMachine autoFocusStateMachine;

        private StarExtractorBasic starExtractor;
        private FWHMCalculator fwhmCalculator;

        private SmartHandler<double> manualFocusFWHM;

        public AutoFocuser(ITimingHelper timing, string saveDir, IFocuser focuser, ICamera2 camera, IIxsalinMemoryMappedFileFactory mmfFactory)
            :
            base(timing)
        {
            this.focuser = focuser;
            this.camera = camera;

            this.mode = new SmartHandler<Mode>(Mode.Idle);
            // Until AssertMode runs, both actions are allowed exactly when the camera is
            // connected.
            this.canTakeFullImage = new SmartHandler<bool>(camera.Connection.IsConnected());
            this.canAutoFocus = new SmartHandler<bool>(camera.Connection.IsConnected());
            this.isAutoFocusing = new SmartHandler<bool>(false);
            this.hasTakenImage = false;

            this.takeFullImage = new SmartToggle(
                new SmartAction(OnTakeFullImage, this.canTakeFullImage),
                "Take Image",
                new SmartAction(OnStopFullImage),
                "Cancel Full Image");

            this.autoFocusStartStop = new SmartToggle(
                new SmartAction(OnCalibrateStart, this.canAutoFocus),
                "AutoFocus",
                new SmartAction(OnCalibrateStop),
                "Cancel AutoFocus");

            this.autoFocusStateMachine = new AutoFocusStateMachine(timing, focuser, camera, saveDir, mmfFactory);
            // A finished run resets the toggle and mode, which in turn re-runs AssertMode through
            // the mode listener.
            this.autoFocusStateMachine.AddCallback(AutoFocusStateMachine.AutoFocusStateMachineState.Finished, () => { this.autoFocusStartStop.SetIsOn(false); this.mode.Value = Mode.Idle; });

            this.AutoFocusType = new SmartHandler<AutoFocusType>(Image.AutoFocusType.None);

            this.starExtractor = new StarExtractorBasic();
            this.fwhmCalculator = new FWHMCalculator();
            this.manualFocusFWHM = new SmartHandler<double>(0);

            // AssertMode is re-evaluated whenever either connection, the focus type or the mode
            // changes.
            this.AddListen(camera.Connection.Status, AssertMode, false);
            this.AddListen(focuser.Connection.Status, AssertMode, false);
            this.AddListen(this.AutoFocusType, AssertMode, false);
            this.AddListen(this.mode, AssertMode, false);

            this.AddListen(this.mode,
                () =>
                {
                    // isAutoFocusing mirrors the mode, true only in AutoFocus.
                    this.isAutoFocusing.Value = this.mode.Value == Mode.AutoFocus;
                });

            // Y binning is forced to follow X binning, so the Binning property, which exposes only
            // XBin, sets both.
            this.AddListen(camera.XBin.Value,
                (int b) =>
                {
                    camera.YBin.Value.Value = b;
                });

            // Registers IxsalinFocusSettings.txt in saveDir as this object's save file.
            this.AddSaveFile(System.IO.Path.Combine(saveDir, "IxsalinFocusSettings.txt"), true);
            // Sets the initial enable states from the current connections.
            this.AssertMode();
        }

        private void AssertMode() 
        {
            // Without both devices, full images still depend on the camera alone, but autofocus
            // always needs the focuser too.
            if (!this.camera.Connection.IsConnected() || !this.focuser.IsConnected())
            {
                this.canTakeFullImage.Value = this.camera.Connection.IsConnected();
                this.canAutoFocus.Value = false;
                return;
            }

            switch (this.mode.Value)
            {
                case Mode.Idle:
                    this.canTakeFullImage.Value = true; 
                    // From Idle, autofocus needs a prior image and the Auto focus type.
                    this.canAutoFocus.Value = this.hasTakenImage && this.AutoFocusType.Value == Image.AutoFocusType.Auto;
                    break;
                case Mode.TakingFullImage:
                    // While a full image is being taken, the toggle stays enabled so it can be
                    // cancelled, and autofocus is blocked.
                    this.canTakeFullImage.Value = true;
                    this.canAutoFocus.Value = false;
                    break;
                case Mode.AutoFocus:
                    // During autofocus the autofocus toggle stays enabled so it can be switched
                    // off to cancel, and full images are blocked.
                    this.canTakeFullImage.Value = false;
                    this.canAutoFocus.Value = true;
                    break;
                default: break;
            }
        }

        public void SetLatestImage(IImage latestImage)
        {
            this.hasTakenImage = true;
            // Re-evaluated at once, since hasTakenImage may have just become true.
            this.AssertMode();

            //only calculate in manual focus
            if (this.AutoFocusType.Value != Image.AutoFocusType.Manual)
            {
                // The FWHM reads 0 whenever the type is not Manual.
                this.manualFocusFWHM.Value = 0;
            }
            else
            {
                var stars = this.starExtractor.ExtractStars(latestImage);
                // Measures FWHM from stars found in this image.
                this.manualFocusFWHM.Value = this.fwhmCalculator.Calculate(latestImage, stars, 0.0);
            }

            // Every image is forwarded; the state machine itself decides whether to use it.
            this.autoFocusStateMachine.SetLatestImage(latestImage);
        }

        private void OnTakeFullImage()
        {
            this.camera.StartExposure();
            this.mode.Value = Mode.TakingFullImage;
        }
        private void OnStopFullImage()
        {
            this.camera.StopExposure();
            this.mode.Value = Mode.Idle;
        }
        
        private void OnCalibrateStart()
        {
            // Starts the sweep on the camera's current subframe.
            this.autoFocusStateMachine.Start(
                this.camera.Subframe.X.Value.Value,
                this.camera.Subframe.Y.Value.Value,
                this.camera.Subframe.Width.Value.Value,
                this.camera.Subframe.Height.Value.Value);

            this.mode.Value = Mode.AutoFocus;
        }
        
        private void OnCalibrateStop()
        {
            this.autoFocusStateMachine.Stop();
            this.mode.Value = Mode.Idle;
        }

        public ISmartRangeTimeSpan ExposureTime { get { return this.camera.ExposureTime; } }

        public ISmartRangeInt Binning { get { return this.camera.XBin; } }

        /// <summary>
        /// Returns the camera's own StartStopImage toggle, so this property drives the camera
        /// directly rather than through OnTakeFullImage.
        /// </summary>
        public ISmartToggle TakeFullImageStartStop { get { return this.camera.StartStopImage; } }

        public ISmartToggle AutoFocusStartStop { get { return this.autoFocusStartStop; } }

        public IProgress AutoFocusProgress { get { return this.autoFocusStateMachine.Progress; } }

        public ISmartHandler<int> CentralPosition { get { return this.autoFocusStateMachine.CentralPosition; } }

        public ISmartRangeInt Range { get { return this.autoFocusStateMachine.Range; } }

        public ISmartRangeInt NmrPosition { get { return this.autoFocusStateMachine.NmrPosition; } }

        public ISetableSmartHandler<AutoFocusType> AutoFocusType { get; private set; }

        public IArray<IFocusVCurveInfo> FocusVCurvePoints { get { return this.autoFocusStateMachine.FocusVCurvePoints; } }

        public IFocusVCurveParams VCurveResult { get { return this.autoFocusStateMachine.VCurveResult; } }

        public ISmartHandler<double> HFR { get { return this.autoFocusStateMachine.HFR; } }

        public ISmartHandler<double> ManualFocusFWHM { get { return this.manualFocusFWHM; } }

        /// <summary>
        /// Operating modes that AssertMode switches on.
        /// </summary>
        private enum Mode
        {
            Idle = 0,
            TakingFullImage = 1,
            AutoFocus = 2
        }
    }
}
