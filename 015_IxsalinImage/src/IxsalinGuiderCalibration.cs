/*
 * Measures how far the star moves per guide pulse in each direction, and how much of that is lost
 * when the direction reverses, using a polled state machine. Start clears earlier results; then a
 * first exposure sets the movement tracker's reference. Pulses then alternate between the two
 * directions of the north/south axis and afterwards the west/east axis, and each pulse is followed
 * by waiting for the pulser and taking a new exposure. Camera images are kept only in the two
 * waiting states, and each is used once. GetNextPulseState tags each measured shift as following a
 * reversal (WithBL) or repeating a direction (WithoutBL), picks the next direction and decides
 * when to change axis. After the second axis, CalculateResults writes each axis's velocity and
 * backlash time into the calibration info and marks it calibrated.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class IxsalinGuiderCalibration : IxsalinStateMachine<IxsalinGuiderCalibrationState>
    {
        /// <summary>
        /// AutoGuider also uses GuideWindowSize to keep candidate stars away from the image edges.
        /// </summary>
        public const int GuideWindowSize = 25;

        /// <summary>
        /// WithBL marks a pulse sent right after a reversal of direction, and WithoutBL a repeated
        /// pulse in the same direction. Unknown marks the first pulse on an axis, which is measured
        /// but not recorded.
        /// </summary>
        public enum PulseInfoBacklashType
        {
            WithBL,
            WithoutBL,
            Unknown,
        }

        /// <summary>
        /// Holds one measured star shift after a pulse, as the two values returned by the movement
        /// tracker.
        /// </summary>
        public struct PulseInfo
        {
            public PulseInfo(GuideDirection direction, double dx, double dy, PulseInfoBacklashType backlash)
                : this()
            {
                Direction = direction;
                DX = dx;
                DY = dy;
                Backlash = backlash;
            }

            public GuideDirection Direction { get; private set; }
            public double DX { get; private set; }
            public double DY { get; private set; }
            public PulseInfoBacklashType Backlash { get; private set; }
        }

        ICamera2 camera;
        IAutoGuiderPulser pulser;
        Progress progress;
        IRawImage rawImage;
        IImageStar guideStar;
        ImageMovementTracker movementTracker;

        /// <summary>
        /// nDir is NmrPulse as read at the start, nDirRemaining counts down the reversal pulses
        /// left on the current axis, and nImagesSoFar drives the progress percentage.
        /// </summary>
        int nDir;
        int nDirRemaining;
        int nImagesSoFar;

        int pulseMS;
        /// <summary>
        /// backlashType is the tag the next measured image will receive; GetNextPulseState changes
        /// it after every image.
        /// </summary>
        PulseInfoBacklashType backlashType;
        TimeSpan pulseWait;
        /// <summary>
        /// These remember the pulse just sent, because its measurement arrives several states
        /// later.
        /// </summary>
        IxsalinGuiderCalibrationState lastPulseState;
        GuideDirection lastGuideDirection;

        SmartHandler<string> errorMessage;
        SimpleArray<PulseInfo> northPulses;
        SimpleArray<PulseInfo> southPulses;
        SimpleArray<PulseInfo> eastPulses;
        SimpleArray<PulseInfo> westPulses;

        public IxsalinGuiderCalibration(ITimingHelper timing, ICamera2 camera, IAutoGuiderPulser pulser, string settingsDir) : base(timing, "IxsalinGuiderCalibration")
        {
            this.camera = camera;
            this.pulser = pulser;

            progress = new Progress();
            rawImage = null;
            errorMessage = new SmartHandler<string>();
            northPulses = new SimpleArray<PulseInfo>();
            southPulses = new SimpleArray<PulseInfo>();
            eastPulses = new SimpleArray<PulseInfo>();
            westPulses = new SimpleArray<PulseInfo>();
            movementTracker = new ImageMovementTracker(true);

            NmrPulse = SmartRangeInt.CreateLinear(1, 10, 3, 1);
            PulseLengthMS = SmartRangeInt.CreateLinear(100, 10000, 800, 100);
            MinStarSize = SmartRangeInt.CreateLinear(1, 29, 5, 1);
            MaxStarSize = SmartRangeInt.CreateLinear(2, 30, 20, 1);

            CalibrationInfo = AddChild(new AutoGuiderCalibrationInfo(settingsDir));

            AddListen(camera.ImageGenerated, OnImageGenerated);
        }

        /// <summary>
        /// Images arriving in any other state are dropped; a kept image waits in rawImage until the
        /// next Update uses it and sets the field back to null.
        /// </summary>
        void OnImageGenerated(IRawImage image)
        {
            switch (CurrentState.Value)
            {
                case IxsalinGuiderCalibrationState.WaitingForStartImage:
                case IxsalinGuiderCalibrationState.WaitForImage:
                    rawImage = image;
                    break;
            }
        }

        /// <summary>
        /// The four pulse lists, the tracker and the progress are reset before the base Start, so
        /// results never mix with an earlier run.
        /// </summary>
        public void Start(IImageStar guideStar)
        {
            northPulses.Clear();
            southPulses.Clear();
            eastPulses.Clear();
            westPulses.Clear();
            movementTracker.Reset();
            progress.Start(0);
            nImagesSoFar = 0;

            this.guideStar = guideStar;
            Start(IxsalinGuiderCalibrationState.Start);
        }

        protected override void OnStop()
        {
            progress.Cancel();
        }

        /// <summary>
        /// Called by the base state machine with the current state; the returned state is the next
        /// one, and returning the same state means polling again.
        /// </summary>
        protected override IxsalinGuiderCalibrationState Update(IxsalinGuiderCalibrationState state)
        {
            switch (state)
            {
                case IxsalinGuiderCalibrationState.Start:
                    // Settings are read only here, so changes made during a run take effect at the
                    // next Start.
                    nDir = NmrPulse.Value.Value;
                    nDirRemaining = nDir;
                    pulseMS = Equation.ClosestInt(PulseLengthMS.Value.Value);
                    // For example, 800 ms pulses give a pulseWait of 1300 ms.
                    pulseWait = TimeSpan.FromMilliseconds(pulseMS + 500);
                    // Unknown keeps the first pulse of the axis out of the lists and makes
                    // GetNextPulseState set the countdown.
                    backlashType = PulseInfoBacklashType.Unknown;
                    camera.StartExposure();
                    return IxsalinGuiderCalibrationState.WaitingForStartImage;
                case IxsalinGuiderCalibrationState.WaitingForStartImage:
                    return WaitForStartImage();
                case IxsalinGuiderCalibrationState.PulseNorth:
                    return Pulse(state, GuideDirection.North);
                case IxsalinGuiderCalibrationState.PulseSouth:
                    return Pulse(state, GuideDirection.South);
                case IxsalinGuiderCalibrationState.PulseWest:
                    return Pulse(state, GuideDirection.West);
                case IxsalinGuiderCalibrationState.PulseEast:
                    return Pulse(state, GuideDirection.East);
                case IxsalinGuiderCalibrationState.WaitForPulse:
                    return WaitForPulse();
                case IxsalinGuiderCalibrationState.TakeImage:
                    return TakeImage();
                case IxsalinGuiderCalibrationState.WaitForImage:
                    return WaitForImage();
                // Finished completes the progress and stops the machine; AutoGuider's callback for
                // this state resets its toggle and mode.
                case IxsalinGuiderCalibrationState.Finished:
                    progress.Complete();
                    Stop();
                    return IxsalinGuiderCalibrationState.Finished;
                default:
                    throw new Exception("IxsalinGuiderCalibration - Update - Unexpected State");
            }
        }

        IxsalinGuiderCalibrationState WaitForStartImage()
        {
            if (rawImage == null)
                return IxsalinGuiderCalibrationState.WaitingForStartImage;

            // The first image only sets the tracker's reference and its result is ignored; every
            // calibration then starts with a north pulse.
            movementTracker.Update(rawImage.CreateImageAsIs());
            rawImage = null;

            return IxsalinGuiderCalibrationState.PulseNorth;
        }

        IxsalinGuiderCalibrationState Pulse(IxsalinGuiderCalibrationState state, GuideDirection direction)
        {
            lastPulseState = state;
            lastGuideDirection = direction;
            pulser.Pulse(direction, pulseMS);
            // Asks the base machine to wait pulseWait before the next update; WaitForPulse then
            // polls until the pulser stops reporting a pulse.
            WaitFor(pulseWait);
            return IxsalinGuiderCalibrationState.WaitForPulse;
        }

        IxsalinGuiderCalibrationState WaitForPulse()
        {
            if (pulser.IsPulsing.Value)
                return IxsalinGuiderCalibrationState.WaitForPulse;

            return IxsalinGuiderCalibrationState.TakeImage;
        }

        IxsalinGuiderCalibrationState TakeImage()
        {
            camera.StartExposure();
            return IxsalinGuiderCalibrationState.WaitForImage;
        }

        IxsalinGuiderCalibrationState WaitForImage()
        {
            if (rawImage == null)
                return IxsalinGuiderCalibrationState.WaitForImage;

            // The tracker is updated with every image, so each result is taken as the shift caused
            // by the last pulse.
            var result = movementTracker.Update(rawImage.CreateImageAsIs());
            rawImage = null;
            // The first pulse on each axis is still Unknown here, so it is counted for progress
            // but not stored.
            if (backlashType != PulseInfoBacklashType.Unknown)
            {
                var info = new PulseInfo(lastGuideDirection, result[0], result[1], backlashType);
                switch (lastGuideDirection)
                {
                    case GuideDirection.North:
                        northPulses.Add(info);
                        break;
                    case GuideDirection.South:
                        southPulses.Add(info);
                        break;
                    case GuideDirection.West:
                        westPulses.Add(info);
                        break;
                    case GuideDirection.East:
                        eastPulses.Add(info);
                        break;
                }
            }

            // With NmrPulse 3 the total is 8·3 + 4 = 28 images, so each one adds about 3.6%; the
            // start image isn't counted.
            nImagesSoFar++;
            // Each axis takes 4 * nDir + 2 images after the start image.
            progress.UpdatePercent(100 * ((double)nImagesSoFar) / (8 * nDir + 4));
            return GetNextPulseState();
        }

        /// <summary>
        /// Trace for nDir = 1 on the north/south axis: North (Unknown), then South WithBL, South
        /// WithoutBL, North WithBL, North WithoutBL, and South WithBL. At that point the countdown
        /// is zero, so the axis ends and West starts the next axis. That makes six images per axis,
        /// matching 4·nDir + 2.
        /// </summary>
        IxsalinGuiderCalibrationState GetNextPulseState()
        {
            switch (backlashType)
            {
                // After a reversal pulse, a countdown of zero ends the axis; otherwise the same
                // direction is pulsed again and tagged WithoutBL.
                case PulseInfoBacklashType.WithBL:
                    if (nDirRemaining == 0)
                    {
                        nDirRemaining = nDir;
                        backlashType = PulseInfoBacklashType.Unknown;
                        // The north/south axis always hands over to West with Unknown and a fresh
                        // countdown; the west/east axis ends the calibration.
                        switch (lastPulseState)
                        {
                            case IxsalinGuiderCalibrationState.PulseNorth:
                            case IxsalinGuiderCalibrationState.PulseSouth:
                                return IxsalinGuiderCalibrationState.PulseWest;
                            case IxsalinGuiderCalibrationState.PulseWest:
                            case IxsalinGuiderCalibrationState.PulseEast:
                                CalculateResults();
                                return IxsalinGuiderCalibrationState.Finished;
                        }
                    }
                    else
                    {
                        nDirRemaining--;
                        backlashType = PulseInfoBacklashType.WithoutBL;
                        return lastPulseState;
                    }
                    break;
                case PulseInfoBacklashType.WithoutBL:
                case PulseInfoBacklashType.Unknown:
                    // Only the Unknown case sets the countdown to 2·nDir; after a WithoutBL image
                    // the countdown is kept.
                    if (backlashType == PulseInfoBacklashType.Unknown)
                    {
                        nDirRemaining = 2 * nDir;
                    }

                    backlashType = PulseInfoBacklashType.WithBL;
                    // Every image that didn't follow a reversal is followed by a pulse in the
                    // opposite direction, tagged WithBL.
                    switch (lastPulseState)
                    {
                        case IxsalinGuiderCalibrationState.PulseNorth:
                            return IxsalinGuiderCalibrationState.PulseSouth;
                        case IxsalinGuiderCalibrationState.PulseSouth:
                            return IxsalinGuiderCalibrationState.PulseNorth;
                        case IxsalinGuiderCalibrationState.PulseWest:
                            return IxsalinGuiderCalibrationState.PulseEast;
                        case IxsalinGuiderCalibrationState.PulseEast:
                            return IxsalinGuiderCalibrationState.PulseWest;
                    }
                    break;
            }

            // Reached only if lastPulseState is not one of the four pulse states.
            throw new Exception("AutoGuider - GetNextPulseState - Something went wrong!");
        }

        void CalculateResults()
        {
            // North and east count as positive; the shifts of the opposite direction are
            // subtracted from them.
            CalculatePulseSeconds(northPulses, southPulses, CalibrationInfo.NSPulseSecondX, CalibrationInfo.NSPulseSecondY, CalibrationInfo.NSPulseBacklash);
            CalculatePulseSeconds(eastPulses, westPulses, CalibrationInfo.WEPulseSecondX, CalibrationInfo.WEPulseSecondY, CalibrationInfo.WEPulseBacklash);
            CalibrationInfo.HasCalibrated.Value = true;
        }

        void CalculatePulseSeconds(IArray<PulseInfo> pulseInfos, IArray<PulseInfo> oppositePulseInfos,
            ISetableSmartHandler<double> x, ISetableSmartHandler<double> y, ISetableSmartHandler<TimeSpan> backlash)
        {
            // ax, ay and cx average the WithoutBL shifts; bx, by and cb average the WithBL shifts.
            double ax = 0.0;
            double ay = 0.0;
            int cx = 0;
            double bx = 0.0;
            double by = 0.0;
            int cb = 0;

            foreach (var info in pulseInfos)
            {
                switch (info.Backlash)
                {
                    case PulseInfoBacklashType.WithBL:
                        bx += info.DX;
                        by += info.DY;
                        cb++;
                        break;
                    case PulseInfoBacklashType.WithoutBL:
                        ax += info.DX;
                        ay += info.DY;
                        cx++;
                        break;
                }
            }
            // Subtracting the opposite direction's shifts puts both directions on one sign: north
            // dx +4 and south dx −4 give ax = 8 with cx = 2, so the average is 4.
            foreach (var info in oppositePulseInfos)
            {
                switch (info.Backlash)
                {
                    case PulseInfoBacklashType.WithBL:
                        bx -= info.DX;
                        by -= info.DY;
                        cb++;
                        break;
                    case PulseInfoBacklashType.WithoutBL:
                        ax -= info.DX;
                        ay -= info.DY;
                        cx++;
                        break;
                }
            }

            ax /= cx; ay /= cx;
            bx /= cb; by /= cb;
            
            //Velocity
            double multiplier = 1000.0 / pulseMS;
            // Velocity is in pixels per second: pulseMS 800 gives a multiplier of 1.25, so an
            // average shift of 4 px gives 5 px/s.
            var velocity = new Vector(multiplier * ax, multiplier * ay);
            var velocityMagnitude = velocity.Magnitude;

            //Backlash
            double backlashMS = 0.001 * pulseMS;
            // With pulseMS 800, backlashMS is 0.8, so dividing by it also scales by 1.25: bx = 3
            // gives 3.75.
            var backlashV = new Vector(bx / backlashMS, by / backlashMS);

            // Continuing the example, the difference is 5 − 3.75 = 1.25, and dividing by the
            // velocity magnitude 5 gives a backlash of 0.25 s. This is the time at the measured
            // velocity that matches the shift lost on a reversal pulse.
            double movementX = velocity[0] - backlashV[0];
            double movementY = velocity[1] - backlashV[1];
            double magnitude = Math.Sqrt(movementX * movementX + movementY * movementY);
            var backlashTime = TimeSpan.FromSeconds(magnitude / velocityMagnitude);

            x.Value = velocity[0];
            y.Value = velocity[1];
            backlash.Value = backlashTime;
        }

        public ISmartRangeInt NmrPulse { get; private set; }
        public ISmartRangeInt PulseLengthMS { get; private set; }
        public ISmartRangeInt MinStarSize { get; private set; }
        public ISmartRangeInt MaxStarSize { get; private set; }
        public ISmartHandler<string> ErrorMessage { get { return errorMessage; } }
        public IAutoGuiderCalibrationInfo CalibrationInfo { get; private set; }
        public ISmartToggle StartStopCalibration { get; private set; }
        public IProgress Progress { get { return progress; } }
    }
}
