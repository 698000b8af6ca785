/*
 * Coordinates a guide camera and a guider control through three user-driven activities: taking a
 * full frame to find candidate guide stars, calibrating the pulse response on the selected star,
 * and running autoguiding. The current Mode, together with the listened connection, selection and
 * calibration values, feeds AssertMode, which recomputes the three enable flags that gate the
 * start actions of the three toggles. Every camera image passes through SetLatestImage; in
 * full-image mode the image is star-extracted and filtered, and the first star that survives
 * becomes the selected star. Calibration and guiding are handed to child objects that share one
 * pulser, and most exposed settings pass straight through to those children or to the camera.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AutoGuider : BaseTimeListener, IAutoGuider, IAutoGuiderSettings
    {
        /// <summary>
        /// Mode is set by the toggle handlers and drives AssertMode's flags; it returns to Idle
        /// when a full image arrives, when calibration finishes or when any activity is cancelled.
        /// </summary>
        private enum Mode
        {
            Idle,
            TakingFullImage,
            Calibrating,
            AutoGuiding,
        }

        ICamera2 camera;
        IGuiderControl guiderControl;

        /// <summary>
        /// Mode is wrapped in a SmartHandler so that the listener added in the constructor reruns
        /// AssertMode on every mode change.
        /// </summary>
        SmartHandler<Mode> mode;
        SmartHandler<IImage> image;
        SimpleArray<IImageStar> stars;
        /// <summary>
        /// These three flags gate only the start action of the matching toggle; the stop actions
        /// are built without a flag.
        /// </summary>
        SmartHandler<bool> canTakeFullImage;
        SmartToggle takeFullImage;
        SmartHandler<bool> canCalibrate;
        SmartHandler<bool> canAutoGuide;
        IxsalinGuiderCalibration ixsalinGuiderCalibration;
        SmartToggle startStopCalibration;
        AutoGuiderStateMachine autoGuiderStateMachine;
        StarExtractorBasic startExtractor;
        
        /// <summary>
        /// mainImager defaults to null and is only handed on to the autoguiding state machine.
        /// </summary>
        public AutoGuider(ITimingHelper timing,
            string saveDir,
            ICamera2 camera, IGuiderControl guiderControl,
            ICamera2 mainImager = null)
            : base(timing)
        {
            this.camera = camera;
            this.guiderControl = guiderControl;
            
            mode = new SmartHandler<Mode>(Mode.Idle);
            startExtractor = new StarExtractorBasic();
            image = new SmartHandler<IImage>();
            stars = new SimpleArray<IImageStar>();
            // SelectedStar must exist before it is listened to further down; it starts with no
            // star.
            SelectedStar = new SmartHandler<IImageStar>((IImageStar)null);
            canTakeFullImage = new SmartHandler<bool>(false);
            canCalibrate = new SmartHandler<bool>(false);
            canAutoGuide = new SmartHandler<bool>(false);

            takeFullImage = new SmartToggle(
                new SmartAction(OnTakeFullImage, canTakeFullImage), "Take Image",
                new SmartAction(OnStopFullImage), "Cancel Image");

            startStopCalibration = new SmartToggle(
                new SmartAction(OnCalibrateStart, canCalibrate), "Calibrate",
                new SmartAction(OnCalibrateStop), "Cancel Calibrate");

            AutoGuideStartStop = new SmartToggle(
                new SmartAction(OnStartAutoGuide, canAutoGuide), "Start Auto Guide",
                new SmartAction(OnStopAutoGuide), "Stop Auto Guide");

            // ManualPulseMS is created before the pulser because its current value is the pulser's
            // initial pulse length.
            ManualPulseMS = SmartRangeInt.CreateLinear(100, 10000, 800, 100);

            Pulser = AddChild(new AutoGuiderPulser(timing, guiderControl, ManualPulseMS.Value));
            // Calibration and the autoguiding state machine receive the same Pulser, so both drive
            // the guider through one object.
            ixsalinGuiderCalibration = AddChild(new IxsalinGuiderCalibration(
                                                    timing, camera, Pulser,
                                                    saveDir));
            // When calibration reaches its Finished state, OnCalibrateFinished switches the
            // calibrate toggle off and puts mode back to Idle.
            ixsalinGuiderCalibration.AddCallback(IxsalinGuiderCalibrationState.Finished, OnCalibrateFinished);
            autoGuiderStateMachine = AddChild(new AutoGuiderStateMachine(timing, camera, Pulser, mainImager));

            // Each listened value here reruns AssertMode, so the enable flags follow connection,
            // mode, selection and calibration changes without being set anywhere else.
            AddListen(camera.Connection.IsConnected, AssertMode);
            AddListen(mode, AssertMode);
            AddListen(SelectedStar, AssertMode);
            // CalibrationInfo reads from the calibration child, so this listen has to come after
            // that child is created.
            AddListen(CalibrationInfo.HasCalibrated, AssertMode);
            AddListen(guiderControl.Connection.IsConnected, AssertMode);
            AddListen(camera.ImageGenerated, i => SetLatestImage(Ixsalin.Image.IRawImageExtender.CreateImage(i)));
            // Binning is exposed as XBin only; each new X value is copied into YBin so that both
            // axes use the same binning.
            AddListen(camera.XBin.Value, b => { camera.YBin.Value.Value = b; });

            AddSaveFile(Path.Combine(saveDir, "IxsalinGuiderSettings.txt"));

            // This first call sets the flags for the state at construction, before any listened
            // value changes.
            AssertMode();
        }

        void AssertMode()
        {
            // A disconnected camera disables all three activities, whatever the mode.
            if (!IDeviceConnectionExtender.IsConnected(camera.Connection))
            {
                canTakeFullImage.Value = false;
                canCalibrate.Value = false;
                canAutoGuide.Value = false;
                return;
            }

            bool hasGuiderControl = guiderControl.HasGuiderControl.Value;
            DebugReporter.WriteMessage(string.Format("HasAutoGuide {0}", hasGuiderControl));
            // Without guider control, full images can still be taken, but calibration and guiding
            // both need pulses.
            if (!hasGuiderControl)
            {
                canTakeFullImage.Value = true;
                canCalibrate.Value = false;
                canAutoGuide.Value = false;
                return;
            }

            switch (mode.Value)
            {
                // In Idle, calibration needs a selected star and guiding needs a finished
                // calibration; after a full image in which no star passes the filter, SelectedStar
                // is null and only Take Image stays enabled.
                case Mode.Idle:
                    canTakeFullImage.Value = true;
                    canCalibrate.Value = SelectedStar.Value != null;
                    canAutoGuide.Value = CalibrationInfo.HasCalibrated.Value;
                    break;
                // In each active mode only the matching toggle's flag stays true, so the other two
                // activities can't be started while it runs.
                case Mode.TakingFullImage:
                    canTakeFullImage.Value = true;
                    canCalibrate.Value = false;
                    canAutoGuide.Value = false;
                    break;
                case Mode.Calibrating:
                    canTakeFullImage.Value = false;
                    canCalibrate.Value = true;
                    canAutoGuide.Value = false;
                    break;
                case Mode.AutoGuiding:
                    canTakeFullImage.Value = false;
                    canCalibrate.Value = false;
                    canAutoGuide.Value = true;
                    break;
            }
        }

        /// <summary>
        /// Runs for every camera image through the ImageGenerated listener, and can also be called
        /// directly with an image.
        /// </summary>
        public void SetLatestImage(IImage finalImage)
        {
            image.Value = finalImage;
            // While autoguiding the flags are left unchanged; in every other mode they are
            // recomputed for each image.
            if (mode.Value != Mode.AutoGuiding)
            {
                AssertMode();
            }

            switch (mode.Value)
            {
                case Mode.TakingFullImage:
                    // Mode returns to Idle before the star list is rebuilt, so the mode listener
                    // has already rerun AssertMode.
                    mode.Value = Mode.Idle;
                    var starsInImage = startExtractor.ExtractStars(finalImage);
                    // Keeps candidates away from the right and bottom edges so a guide window
                    // fits; a 640×480 frame gives maxX = 640 − 25 − 10 = 605 and maxY = 445, while
                    // the lower limit for both coordinates is 35.
                    int maxX = finalImage.Width() - IxsalinGuiderCalibration.GuideWindowSize - 10;
                    int maxY = finalImage.Height() - IxsalinGuiderCalibration.GuideWindowSize - 10;
                    // A star's width and height must both lie within the calibration's minimum and
                    // maximum star size.
                    int minRadius = ixsalinGuiderCalibration.MinStarSize.Value.Value;
                    int maxRadius = ixsalinGuiderCalibration.MaxStarSize.Value.Value;
                    // The list is cleared and refilled, and FireUpdated is called once after the
                    // loop.
                    stars.ClearAndFire(false);
                    foreach (IImageStar star in starsInImage)
                    {
                        if (!Equation.IsWithinBounds(star.Width, minRadius, maxRadius))
                            continue;
                        if (!Equation.IsWithinBounds(star.Height, minRadius, maxRadius))
                            continue;
                        if (!Equation.IsWithinBounds(star.Position.X, 35, maxX))
                            continue;
                        if (!Equation.IsWithinBounds(star.Position.Y, 35, maxY))
                            continue;
                        stars.Add(star, false);
                    }
                    stars.FireUpdated();
                    // The first star that passes the filter becomes the selection; if none pass,
                    // the selection is cleared, and through its listener that disables
                    // calibration.
                    if (stars.Count == 0)
                    {
                        SelectedStar.Value = null;
                    }
                    else
                    {
                        SelectedStar.Value = stars[0];
                    }
                    // Switches the toggle back to its Take Image side once the exposure has been
                    // handled.
                    takeFullImage.SetIsOn(false);
                    break;
            }
        }

        void OnTakeFullImage()
        {
            // The image from this exposure is filtered in SetLatestImage only if mode is still
            // TakingFullImage when it arrives.
            camera.StartExposure();
            mode.Value = Mode.TakingFullImage;
        }

        void OnStopFullImage()
        {
            camera.StopExposure();
            mode.Value = Mode.Idle;
        }

        void OnCalibrateStart()
        {
            // Calibration measures on whichever star is currently selected; canCalibrate allows
            // this only while one is selected.
            ixsalinGuiderCalibration.Start(SelectedStar.Value);
            mode.Value = Mode.Calibrating;
        }

        void OnCalibrateStop()
        {
            ixsalinGuiderCalibration.Stop();
            mode.Value = Mode.Idle;
        }

        void OnCalibrateFinished()
        {
            startStopCalibration.SetIsOn(false);
            mode.Value = Mode.Idle;
        }

        void OnStartAutoGuide()
        {
            mode.Value = Mode.AutoGuiding;
            // Guiding starts from the north/south and west/east vectors of the stored calibration
            // info.
            autoGuiderStateMachine.Start(ixsalinGuiderCalibration.CalibrationInfo.GetNSVector(), ixsalinGuiderCalibration.CalibrationInfo.GetWEVector());
        }

        void OnStopAutoGuide()
        {
            mode.Value = Mode.Idle;
            autoGuiderStateMachine.Stop();
        }

        /// <summary>
        /// The properties below mostly pass through to the camera, the calibration child or the
        /// guiding state machine, so a change made through them reaches the owner directly.
        /// </summary>
        public ISmartToggle TakeFullImageStartStop { get { return takeFullImage; } }
        public ISmartToggle CalibrateStartStop { get { return startStopCalibration; } }
        public ISmartToggle AutoGuideStartStop { get; private set; }
        public IProgress CalibrationProgress { get { return ixsalinGuiderCalibration.Progress; } }
        public IAutoGuiderPulser Pulser { get; private set; }
        public IAutoGuiderCalibrationInfo CalibrationInfo { get { return ixsalinGuiderCalibration.CalibrationInfo; } }

        public ISmartHandler<IImage> Image { get { return image; } }
        public IArray<IImageStar> ImageStars { get { return stars; } }
        public ISetableSmartHandler<IImageStar> SelectedStar { get; private set; }

        public IDataSet AutoGuideDataNS { get { return autoGuiderStateMachine.AutoGuideDataNS; } }
        public IDataSet AutoGuideDataWE { get { return autoGuiderStateMachine.AutoGuideDataWE; } }
        
        public ISmartRangeTimeSpan ExposureTime { get { return camera.ExposureTime; } }
        public ISmartRangeInt Binning { get { return camera.XBin; } }

        public ISmartRangeInt CalibrationPulseMS { get { return ixsalinGuiderCalibration.PulseLengthMS; } }
        public ISmartRangeInt ManualPulseMS { get; private set; }
        public ISmartRangeInt MinPixelMove { get { return autoGuiderStateMachine.MinPixelMove; } }
        public ISmartRangeInt CorrectPercent { get { return autoGuiderStateMachine.CorrectPercent; } }
        public ISetableSmartHandler<bool> MeridianFlip { get { return autoGuiderStateMachine.MeridianFlip; } }
        public ISetableSmartHandler<AutoGuiderMeridianFlipType> MeridianFlipType { get { return autoGuiderStateMachine.MeridianFlipType; } }
        public ISetableSmartHandler<bool> Dither { get { return autoGuiderStateMachine.Dither; } }
        public ISmartRangeDouble DitherRange { get { return autoGuiderStateMachine.DitherRange; } }

        public ISmartHandler<IxsalinGuiderCalibrationState> CalibrationState { get { return ixsalinGuiderCalibration.CurrentState; } }
        public ISmartHandler<AutoGuiderStateMachineState> AutoGuideState { get { return autoGuiderStateMachine.CurrentState; } }
    }
}
