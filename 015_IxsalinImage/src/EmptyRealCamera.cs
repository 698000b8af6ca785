namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// An object that represents an empty real camera.
    /// </summary>
    public class EmptyRealCamera : EmptyCamera, IManageableRealCamera
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EmptyRealCamera()
        {
            this.ClearHotPixels = new SmartAction(false, null);
            this.ReCalcHotPixels = new SmartAction(false, null);
            this.CancelHotPixelCalc = new SmartAction(false, null);
            this.HotPixelCalcFinished = new SmartFunction<IPermanentHotPixelResults> { };
            this.HotPixelCalcEndTime = new SmartHandler<DateTime>(DateTime.Now);
            this.HasHotPixels = new SmartHandler<bool>(false);
            this.HotPixelCalcState = new SmartHandler<PermanentHotPixelCalcState>(PermanentHotPixelCalcState.Idle);
        }
        /// <summary>
        /// Gets a smart action to clear hot pixels in an empty camera.
        /// </summary>
        /// <value>a camera to clear hot pixels.</value>
        public ISmartAction ClearHotPixels
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a smart action to calculate hot pixels in an empty camera.
        /// </summary>
        /// <value>a camera to calculate hot pixels.</value>
        public ISmartAction ReCalcHotPixels
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a smart action to cancel calculate hot pixels in an empty camera.
        /// </summary>
        /// <value>a camera to calculate hot pixels.</value>
        public ISmartAction CancelHotPixelCalc
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a smart function to hot pixels results in an empty camera.
        /// </summary>
        /// <value>a camera to hot pixels results.</value>
        public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a smart handler to hot pixels results calculate end time in an empty camera.
        /// </summary>
        /// <value>a camera to hot pixels results calculate end time.</value>
        public ISmartHandler<DateTime> HotPixelCalcEndTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a smart handler to check if an empty camera has hot pixels.
        /// </summary>
        /// <value>a camera to check if it has hot pixels.</value>
        public ISmartHandler<bool> HasHotPixels
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a smart handler to hot pixels calculation state in an empty camera.
        /// </summary>
        /// <value>a camera to hot pixels calculation state.</value>
        public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState
        {
            get;
            private set;
        }

        public ICameraColumnRepair ColumnRepair
        {
            get { return CameraColumnRepair.Empty; }
        }
    }
}
