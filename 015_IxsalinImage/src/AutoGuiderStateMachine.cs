/*
 * Runs a guiding loop. Each cycle starts a guide-camera exposure, waits for the frame that arrives
 * through the camera's ImageGenerated event, and measures how far the stars have moved. It then
 * turns that offset into north/south and east/west pulse lengths that it sends to the pulser.
 * Start(ns, we) must be called first, because it stores the calibration vectors whose lengths
 * scale every offset. The states run TakeImage, WaitingForImage, PulseNS and/or PulseWE,
 * WaitForPulse, then back to TakeImage. Each measured offset is logged in two data sets, and
 * frames from the optional main imager only redraw the dither offsets.
 */
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class AutoGuiderStateMachine : IxsalinStateMachine<AutoGuiderStateMachineState> {

        private ICamera2 camera;
        private IAutoGuiderPulser pulser;
        
        /// <summary>
        /// Latest guide frame, stored by OnImageGenerated. Null means no frame has arrived for the
        /// current exposure.
        /// </summary>
        private IRawImage image;

        /// <summary>
        /// Calibration vectors set by Start. Their cached lengths are the divisors that turn pixel
        /// offsets into pulse lengths.
        /// </summary>
        private Vector ns;
        private double nsMag;
        private Vector we;
        private double weMag;

        /// <summary>
        /// Pulse lengths in milliseconds, computed in WaitingForImage and used by PulseNS and
        /// PulseWE. The sign picks the direction: positive is North/East, negative is South/West.
        /// </summary>
        private int pulseNSMS;
        private int pulseWEMS;

        /// <summary>
        /// Dither offsets in pixels, in half-pixel steps. They are redrawn after each main-imager
        /// frame and added to every correction while Dither is on.
        /// </summary>
        private double randDitherX;
        private double randDitherY;
        private System.Random dithRand;

        private int nImage;
        private DataSet autoGuideDataNS;
        private DataSet autoGuideDataWE;
        private ImageMovementTracker movementTracker;

        /// <summary>
        /// State that WaitForPulse returns once the pulser reports it is idle.
        /// </summary>
        private AutoGuiderStateMachineState nextState;

        public AutoGuiderStateMachine(ITimingHelper timing, 
            ICamera2 camera,
            IAutoGuiderPulser pulser,
            ICamera2 mainImager)
            : base(timing, "AutoGuiderStateMachine") {

            this.camera = camera;
            this.pulser = pulser;
            
            // false keeps the first frame after Reset as the reference, so every move is measured
            // against that frame rather than the previous one.
            movementTracker = new ImageMovementTracker(false);
            nImage = 0;
            autoGuideDataNS = new DataSet();
            autoGuideDataWE = new DataSet();
            
            // Ranges are built as (min, max, value, step): MinPixelMove runs 0..10 with default 1,
            // and CorrectPercent runs 0..100 with default 50.
            MinPixelMove = SmartRangeInt.CreateLinear(0, 10, 1, 1);
            CorrectPercent = SmartRangeInt.CreateLinear(0, 100, 50, 5);
            MeridianFlip = new SmartHandler<bool>(false);
            MeridianFlipType = new SmartHandler<AutoGuiderMeridianFlipType>(AutoGuiderMeridianFlipType.None);
            
            Dither = new SmartHandler<bool>(false);
            DitherRange = SmartRangeDouble.CreateLinear(0, 10, 1, 0.5);
            dithRand = new System.Random();

            AddListen<IRawImage>(camera.ImageGenerated, OnImageGenerated);
            if (mainImager != null) {
                AddListen<IRawImage>(mainImager.ImageGenerated, OnMainImageGenerated);
            }
        }

        private void OnMainImageGenerated(IRawImage img) {
            if (Dither.Value) {
                // Next(n) returns 0..n-1. With DitherRange 1.0 it calls Next(2), giving 0 or 1, so
                // the offset is 0 or 0.5 px. With 0.5 the cast makes it Next(1), which always
                // gives 0. Offsets are never negative.
                int iNext = dithRand.Next((int)(DitherRange.Value.Value * 2));
                randDitherX = iNext / 2.0;
                iNext = dithRand.Next((int)(DitherRange.Value.Value * 2));
                randDitherY = iNext / 2.0;
            }
        }	        

        private void OnImageGenerated(IRawImage image) {
            // Frames that arrive in any other state are dropped, so an exposure not started by
            // TakeImage is never used.
            if (this.CurrentState.Value != AutoGuiderStateMachineState.WaitingForImage) {
                return;
            }            
            this.image = image;            
        }

        public ISmartRangeInt MinPixelMove { get; private set; }
        public ISmartRangeInt CorrectPercent { get; private set; }
        public ISetableSmartHandler<bool> MeridianFlip { get; private set; }
        public ISetableSmartHandler<AutoGuiderMeridianFlipType> MeridianFlipType { get; private set; }
        public ISetableSmartHandler<bool> Dither { get; private set; }
        public ISmartRangeDouble DitherRange { get; private set; }
        public IDataSet AutoGuideDataNS { get { return autoGuideDataNS; } }
        public IDataSet AutoGuideDataWE { get { return autoGuideDataWE; } }

        /// <summary>
        /// Resets the tracker so the next frame becomes the reference, clears both logs, and enters
        /// Start, which Update handles the same way as TakeImage.
        /// </summary>
        public void Start(Vector ns, Vector we) {
            this.ns = ns;
            this.we = we;
            this.nsMag = ns.Magnitude;
            this.weMag = we.Magnitude;

            movementTracker.Reset();
            nImage = 0;
            autoGuideDataNS.Reset();
            autoGuideDataWE.Reset();
            Start(AutoGuiderStateMachineState.Start);
        }

        protected override AutoGuiderStateMachineState Update(AutoGuiderStateMachineState state) {           
            switch (state) {
                case AutoGuiderStateMachineState.Start:
                case AutoGuiderStateMachineState.TakeImage:
                    return TakeImage();
                case AutoGuiderStateMachineState.WaitingForImage:
                    return WaitingForImage();
                case AutoGuiderStateMachineState.PulseNS:
                    return PulseNS();
                case AutoGuiderStateMachineState.PulseWE:
                    return PulseWE();
                case AutoGuiderStateMachineState.WaitForPulse:
                    return WaitForPulse();
                default: throw new System.Exception("AutoGuiderStateMachine - Update - Not Expected");
            }
        }

        private AutoGuiderStateMachineState TakeImage() {
            // Cleared before the exposure starts so that WaitingForImage cannot pick up an older
            // frame.
            this.image = null;
            camera.StartExposure(); 
            return AutoGuiderStateMachineState.WaitingForImage;
        }

        private AutoGuiderStateMachineState WaitingForImage() {
            // Polls on each update until the event handler has stored the new frame.
            if (this.image == null) {
                return AutoGuiderStateMachineState.WaitingForImage;
            }
            IImage img = this.image.CreateImage();
            Vector move = this.movementTracker.Update(img);

            // A shift shorter than 0.1 px counts as no movement. It is logged as zero and the next
            // exposure starts without a pulse.
            if (Equation.AreEqual(move.Magnitude, 0.0, 0.1)) {
                UpdateDataSet(0, 0);
                return AutoGuiderStateMachineState.TakeImage;
            }

            // Rotates the move into the NS frame: adjustedY is the part along the NS unit vector
            // and adjustedX the part across it. Example: ns=(0,2) gives unit (0,1), so move (3,4)
            // becomes adjustedX=3 and adjustedY=4.
            double nsUnitX = this.ns[0] / nsMag;
            double nsUnitY = this.ns[1] / nsMag;
            double moveX = move[0];
            double moveY = move[1];
            
            double adjustedX = (moveX * nsUnitY) - (moveY * nsUnitX);
            double adjustedY = (moveX * nsUnitX) + (moveY * nsUnitY);

            // Logged before the dead band and the dither are applied, so the data sets show the
            // raw rotated drift.
            UpdateDataSet(adjustedX, adjustedY);

            // Dead band: each part within ±MinPixelMove is set to zero, so that axis gets no
            // pulse.
            int minMove = MinPixelMove.Value.Value;
            if (Equation.IsWithinBounds(adjustedX, -minMove, minMove)) {
                adjustedX = 0.0;
            }
            if (Equation.IsWithinBounds(adjustedY, -minMove, minMove)) {
                adjustedY = 0.0;
            }

            if (Dither.Value) {
                adjustedX += randDitherX;
                adjustedY += randDitherY;
            }

            // The percentage times 10 gives milliseconds per calibration-vector length. Example:
            // default 50 gives 500; adjustedY=-4 with nsMag=2 gives ClosestInt(500*2)=1000, a 1000
            // ms North pulse.
            double correctPercent = 10 * CorrectPercent.Value.Value;
            this.pulseNSMS = Equation.ClosestInt(correctPercent * (-adjustedY / nsMag));
            this.pulseWEMS = Equation.ClosestInt(correctPercent * (-adjustedX / weMag));

            // After a meridian flip the chosen axes are negated, which reverses those pulse
            // directions.
            if (MeridianFlip.Value) {
                switch (MeridianFlipType.Value) {
                    case AutoGuiderMeridianFlipType.X: this.pulseWEMS = -this.pulseWEMS; break;
                    case AutoGuiderMeridianFlipType.Y: this.pulseNSMS = -this.pulseNSMS; break;
                    case AutoGuiderMeridianFlipType.XY:
                        this.pulseWEMS = -this.pulseWEMS;
                        this.pulseNSMS = -this.pulseNSMS;
                        break;
                }
            }

            this.image = null;
            // The NS pulse is sent first and PulseNS moves on to WE. If both lengths round to
            // zero, the next exposure starts at once.
            if (this.pulseNSMS != 0) {
                return AutoGuiderStateMachineState.PulseNS;
            }
            if (this.pulseWEMS != 0) {
                return AutoGuiderStateMachineState.PulseWE;
            }
            return AutoGuiderStateMachineState.TakeImage;
        }

        private AutoGuiderStateMachineState PulseNS() {            
            // Pulses the absolute length in the sign's direction and waits 10 ms longer than the
            // pulse before the next update.
            if (pulseNSMS > 0) {
                this.pulser.Pulse(GuideDirection.North, pulseNSMS);
                this.WaitFor(System.TimeSpan.FromMilliseconds(10 + pulseNSMS));
            } else {
                this.pulser.Pulse(GuideDirection.South, -pulseNSMS);
                this.WaitFor(System.TimeSpan.FromMilliseconds(10 - pulseNSMS));
            }

            // Goes on to the WE pulse only when one is needed; otherwise the next exposure follows
            // once the pulser is idle.
            if (pulseWEMS != 0) {
                nextState = AutoGuiderStateMachineState.PulseWE;
            } else {
                nextState = AutoGuiderStateMachineState.TakeImage;
            }
            return AutoGuiderStateMachineState.WaitForPulse;
        }
       
        private AutoGuiderStateMachineState PulseWE() {          
            if (pulseWEMS > 0) {
                this.pulser.Pulse(GuideDirection.East, pulseWEMS);
                this.WaitFor(System.TimeSpan.FromMilliseconds(10 + pulseWEMS));
            } else {
                this.pulser.Pulse(GuideDirection.West, -pulseWEMS);
                this.WaitFor(System.TimeSpan.FromMilliseconds(10 - pulseWEMS));
            }
            nextState = AutoGuiderStateMachineState.TakeImage;
            return AutoGuiderStateMachineState.WaitForPulse;
        }

        private AutoGuiderStateMachineState WaitForPulse() {            
            // Stays in this state until the pulser clears IsPulsing, so a new exposure never
            // starts during a pulse.
            if (pulser.IsPulsing.Value) {
                return AutoGuiderStateMachineState.WaitForPulse;
            }
            
            return nextState;
        }

        /// <summary>
        /// nImage is the x value of both logs and counts every processed frame from 1, including
        /// frames with no movement.
        /// </summary>
        private void UpdateDataSet(double x, double y) {
            nImage++;
            autoGuideDataNS.AddData(nImage, y, true);
            autoGuideDataWE.AddData(nImage, x, true);
        }

    }
}
