/*
 * Runs an autofocus sweep as a timed state machine. Start records the focuser's current position
 * and computes a start position half the range below it, along with a step size. Update then moves
 * the focuser, waits for it to stop, starts an exposure, and waits for an image handed in through
 * SetLatestImage. Each image's HFR is paired with the focuser position and appended to the V-curve
 * points. Once NmrPosition points exist, the V-curve fit chooses the final position; stopping
 * before Finished returns the focuser to where it began.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AutoFocusStateMachine : IxsalinStateMachine<AutoFocusStateMachine.AutoFocusStateMachineState>
    {
        private IFocuser focuser;
        private ICamera2 camera;

        /// <summary>
        /// Focuser position when Start was called; OnStop and a failed fit both return the focuser
        /// here.
        /// </summary>
        private int initialPosition;
        /// <summary>
        /// Lowest position of the sweep, half the range below initialPosition.
        /// </summary>
        private int startPosition;
        /// <summary>
        /// Step between sweep positions, Range divided by the number of images.
        /// </summary>
        private double dPosition;

        /// <summary>
        /// Number of points to collect, copied from NmrPosition at Start, so edits to NmrPosition
        /// during a run do not change it.
        /// </summary>
        private int nImage;

        private string saveDir;
        private string testDir;

        private SmartHandler<int> centralPosition;
        private Progress progress;

        /// <summary>
        /// Calculated
        /// </summary>
        private SmartHandler<double> hfr;

        /// <summary>
        /// Holds an image handed in while waiting; ProcessImage takes it and sets it back to null,
        /// and null means no image has arrived yet.
        /// </summary>
        private IImage latestImage;
        private HFRCalculator hfrCalculator;

        private SimpleArray<IFocusVCurveInfo> vCurveInfo;
        private FocusVCurveCalculator vCurveCalculator;

        private const int WindowSize = 20;

        public AutoFocusStateMachine(ITimingHelper timing, IFocuser focuser, ICamera2 camera, string saveDir, IIxsalinMemoryMappedFileFactory mmfFactory)
            :
            base(timing, "AutoFocusStateMachine")
        {
            this.focuser = focuser;
            this.camera = camera;
            this.saveDir = saveDir;

            this.startPosition = 0;
            this.dPosition = 0;
            this.nImage = 0;

            //default values
            this.latestImage = null;
            this.hfrCalculator = new HFRCalculator(mmfFactory);

            this.vCurveInfo = new SimpleArray<IFocusVCurveInfo>();
            vCurveCalculator = new FocusVCurveCalculator();

            this.progress = new Progress();
            this.centralPosition = new SmartHandler<int>(0);
            this.hfr = new SmartHandler<double>(0);
            this.Range = SmartRangeInt.CreateLinear(0, 10000, 100, 25);
            this.NmrPosition = SmartRangeInt.CreateLinear(0, 100, 50, 1);
        }

        public void SetLatestImage(IImage image)
        {
            // Images arriving in any other state are dropped, so an exposure taken while the
            // focuser is moving, or outside a run, never becomes a V-curve point.
            if (this.CurrentState.Value != AutoFocusStateMachineState.WaitingForImage)
            {
                return;
            }

            this.latestImage = image;
        }

        public void Start(int x, int y, int w, int h)
        {
            // The camera is narrowed to the given region for the whole sweep.
            this.camera.SetSubFrame(x, y, w, h);

            this.vCurveInfo.Clear();
            this.vCurveCalculator.Reset();

            this.progress.Start(0);
            this.nImage = this.NmrPosition.Value.Value;
            // Example: focuser at 5000 with Range 1000 gives a start of 4500.
            this.startPosition = Equation.ClosestInt(this.focuser.Position.Value - 0.5 * this.Range.Value.Value);

            // Continuing the example with 10 images: dPosition is 100, so points are taken at
            // 4500, 4600, up to 5400; the upper edge 5500 is not visited.
            this.dPosition = (double)(this.Range.Value.Value) / (double)(this.nImage);

            this.initialPosition = this.focuser.Position.Value;
            this.centralPosition.Value = this.initialPosition;

            // Hands the first state to the base machine, which then calls Update repeatedly.
            this.Start(AutoFocusStateMachineState.Start);
        }

        protected override void OnStop()
        {
            // a finished run has already sent the focuser to its result (or back to the start when the fit failed)
            if (this.CurrentState.Value == AutoFocusStateMachineState.Finished)
            {
                return;
            }
            this.SetPosition(this.initialPosition);
        }

        protected override AutoFocusStateMachineState Update(AutoFocusStateMachineState state)
        {
            switch (state)
            {
                case AutoFocusStateMachineState.Start:
                    // Creates a time-based data directory for this run under saveDir.
                    this.testDir = Tools.GetDirectoryNameNow(this.saveDir, @"AutoFocusData\AutoFocusData");
                    Tools.CreateDirectory(this.testDir, false);
                    this.SetPosition(this.startPosition);
                    return AutoFocusStateMachineState.WaitingForPosition;

                case AutoFocusStateMachineState.WaitingForPosition:
                    // Polled on each Update until the focuser reports it has stopped.
                    if (this.focuser.IsMoving.Value)
                    {
                        return AutoFocusStateMachineState.WaitingForPosition;
                    }
                    // The exposure starts only after the move ends, so each image matches one
                    // position.
                    this.camera.StartExposure();
                    return AutoFocusStateMachineState.WaitingForImage;

                case AutoFocusStateMachineState.WaitingForImage:
                    if (this.latestImage == null)
                    {
                        return AutoFocusStateMachineState.WaitingForImage;
                    }

                    this.ProcessImage();

                    // The count already includes the point just added, so n is both the points
                    // collected and the index of the next position.
                    int n = this.vCurveInfo.Count;
                    if (n >= this.nImage)
                    {
                        this.progress.Complete();
                        this.CalculateResults();
                        return AutoFocusStateMachineState.Finished;
                    }
                    else
                    {
                        // Example: after 3 of 10 images, progress is 30 percent.
                        this.progress.UpdatePercent(Equation.ClosestInt((100.0 * ((double)n / (double)this.nImage))));
                        // With n = 3 the next target is startPosition + 3 × dPosition, the fourth
                        // position of the sweep.
                        this.SetPosition(Equation.ClosestInt(this.startPosition + n * this.dPosition));
                        return AutoFocusStateMachineState.WaitingForPosition;
                    }

                case AutoFocusStateMachineState.Finished:
                    // Stopping from Finished makes OnStop return early, so the result position set
                    // by CalculateResults is kept.
                    this.Stop();
                    return AutoFocusStateMachineState.Finished;

                // Update returns every member of the enum except TakingImage.
                default: throw new Exception("AutoFocusStateMachine - Update - State Not Valid");
            }
        }

        private void SetPosition(int position)
        {
            // Writes the target, then performs the focuser's move action; the order matters
            // because the action moves to the current target.
            this.focuser.TargetPosition.Value.Value = position;
            this.focuser.SetPosition.Perform();
        }

        private void ProcessImage()
        {
            // The field is cleared before the HFR work, so the next image is not taken for this
            // one.
            var img = this.latestImage;
            this.latestImage = null;

            // The position is read now, after the focuser stopped, not the requested target.
            var focusPosition = this.focuser.Position.Value;
            var imageHFR = this.hfrCalculator.CalculateForStarImage(img);

            this.vCurveInfo.Add(new FocusVCurveInfo(focusPosition, imageHFR), true);
        }

        private void CalculateResults() 
        {
            double c = 0;
            // On success c is the fitted best position, rounded to an integer step.
            if (this.vCurveCalculator.TryCalculateResult(this.vCurveInfo, out c))
            {
                this.SetPosition(Equation.ClosestInt(c));
                // The HFR handler takes the Value of the last collected point.
                this.hfr.Value = this.vCurveInfo.Last.Value;
            }
            else 
            {
                // A failed fit sends the focuser back to its starting point and reports an HFR of
                // 0.
                this.SetPosition(this.initialPosition);
                this.hfr.Value = 0.0;
            }
        }

        public ISmartHandler<int> CentralPosition { get { return this.centralPosition; } }

        public ISmartRangeInt Range { get; private set; }

        public ISmartRangeInt NmrPosition { get; private set; }

        public IProgress Progress { get { return this.progress; } }

        public IArray<IFocusVCurveInfo> FocusVCurvePoints { get { return this.vCurveInfo; } }

        public IFocusVCurveParams VCurveResult { get { return this.vCurveCalculator.Result; } }

        public ISmartHandler<double> HFR { get { return this.hfr; } }

         
        /// <summary>
        /// States the sweep moves through.
        /// </summary>
        public enum AutoFocusStateMachineState { Start, WaitingForPosition, TakingImage, WaitingForImage, Finished }
    }
}
