/*
 * Drives exposures on a camera kept in a CameraHolderBase and tracks a status of NotConnected,
 * NotRunning, SingleImage or LiveStream, plus an estimate of the time left on the current image.
 * Start requests go through DoStartImage, which hands this control's exposure parameters to the
 * holder. An image from the holder's ImageGenerated clears the in-flight flag. The repeating Cycle
 * then either begins the next live-stream exposure, subject to an optional external trigger, or
 * refreshes the estimate. Connection changes reported by the holder reset the status, and
 * RealCameraControl adds hot-pixel members taken from a RealCameraHolder.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    public class CameraControlBase<TCam> : BaseTimeListener, ICameraControlBase<TCam> where TCam : IControllableCamera
    {
        /// <summary>
        /// Shared across all instances. Each constructor pre-increments it, so the first control
        /// gets ID 1 and later ones count up from there.
        /// </summary>
        private static int Counter;

        private int id;

        protected CameraHolderBase<TCam> cameraHolder;

        private SmartHandler<CameraControlStatus> status;
        private DateTime expectedImageEndTime;
        private ExposureParams exposureParams;
        private TimeSpan estimatedTimeToImage;

        private TimeSpan imageTimeTotal;
        private double imagePercentage;

        /// <summary>
        /// True from DoStartImage until an image arrives or the exposure is stopped. Cycle uses it
        /// to tell whether a live-stream exposure is still in flight.
        /// </summary>
        private bool isTakingImage;

        private IImageTrigger externalTrigger;

        public CameraControlBase(ITimingHelper timing, CameraHolderBase<TCam> holder, TCam empty)
            : base(timing)
        {
            id = ++Counter;

            isTakingImage = false;

            // A null holder gets a plain CameraHolderBase built around the given empty camera, as
            // CameraControl does.
            cameraHolder = holder == null ? new CameraHolderBase<TCam>(empty) : holder;

            status = new SmartHandler<CameraControlStatus>(CameraControlStatus.NotConnected);
            exposureParams = new ExposureParams();
            estimatedTimeToImage = TimeSpan.Zero;

            AddListen(cameraHolder.IsConnected, OnCameraIsConnectedChanged);
            AddListen(cameraHolder.ImageGenerated, OnImageGenerated);

            AddRepeat(Cycle, "CameraControlBase-Cycle");
        }

        private void Cycle()
        {
            // Runs on every timer repeat but acts only while an exposure mode is active.
            if (status.Value != CameraControlStatus.LiveStream && status.Value != CameraControlStatus.SingleImage) return;
            if (!isTakingImage && status.Value == CameraControlStatus.LiveStream)
            {
                // When the external trigger refuses, the estimate is left unchanged until a later
                // cycle can start the image.
                if (CanTakeImage()) DoStartImage(CameraControlStatus.LiveStream);
                else return;
            }

            TimeSpan time = expectedImageEndTime - DateTime.Now;
            // Clamped so an overdue image reports zero time left, which SetEstimatedTimeToImage
            // turns into 100 percent.
            if (time < TimeSpan.Zero) time = TimeSpan.Zero;
            SetEstimatedTimeToImage(time);
        }

        public bool SetCamera(TCam camera)
        {
            // Any running exposure is cancelled on the current camera before the holder switches
            // to the new one.
            StopExposure();

            return cameraHolder.SetCamera(camera);
        }

        public void SetExternalTrigger(IImageTrigger externalTrigger)
        {
            this.externalTrigger = externalTrigger;
        }

        private void OnCameraIsConnectedChanged()
        {
            // Either value also ends any running mode, because Cycle does nothing in NotRunning or
            // NotConnected.
            status.Value = cameraHolder.IsConnected.Value ? CameraControlStatus.NotRunning : CameraControlStatus.NotConnected;
        }

        private void OnImageGenerated(IRawImage image)
        {
            // Lets the next Cycle start another exposure in live-stream mode. Live streaming keeps
            // its status, while a single image returns to NotRunning.
            isTakingImage = false; 

            CameraControlStatus status = this.status.Value;
            if (status == CameraControlStatus.SingleImage)
            {
                this.status.Value = CameraControlStatus.NotRunning;
            }
        }

        #region ICameraControl Members

        #region Functions/Actions

        #region Cameras

        public void Connect()
        {
            cameraHolder.Connect(); 
        }

        public void Disconnect()
        {
            cameraHolder.Disconnect();
        }

        #endregion

        #region Exposures

        public void TakeSingleImage()
        {
            if (!cameraHolder.IsConnected.Value) return;
            // A single image starts only from NotRunning, so it cannot interrupt a stream or
            // another single image.
            if (status.Value != CameraControlStatus.NotRunning) return;

            DoStartImage(CameraControlStatus.SingleImage);
        }
        public void StartLiveStream()
        {
            // The first exposure starts at once without consulting the external trigger; later
            // ones are started by Cycle.
            if (!cameraHolder.IsConnected.Value) return;

            DoStartImage(CameraControlStatus.LiveStream);
        }

        public void StopExposure()
        {
            if (!cameraHolder.IsConnected.Value) return;
            // Nothing to cancel when no mode is active.
            if (status.Value == CameraControlStatus.NotRunning) return;

            isTakingImage = false;

            cameraHolder.CancelImage();

            status.Value = CameraControlStatus.NotRunning;

            SetEstimatedTimeToImage(TimeSpan.Zero);
        }

        public void RestartExposure()
        {
            // Reads the parameters of the camera in the holder, not the exposureParams this
            // control sends with each image.
            IExposureParams exposureParams = cameraHolder.ExposureParams;
            // Short exposures are left to finish. With 2 seconds nothing happens; with 5 seconds
            // in LiveStream the exposure is stopped and a new stream started. Null parameters skip
            // this check.
            if (exposureParams != null && exposureParams.ExposureTime < TimeSpan.FromSeconds(3)) return;

            // Other statuses have no exposure to restart.
            switch (status.Value)
            {
                case CameraControlStatus.SingleImage:
                    StopExposure();
                    TakeSingleImage();
                    break;
                case CameraControlStatus.LiveStream:
                    StopExposure();
                    StartLiveStream();
                    break;
            }
        }

        private void DoStartImage(CameraControlStatus status)
        {
            isTakingImage = true;
            cameraHolder.TakeImage(this.exposureParams);

            this.status.Value = status;
            // The end time and the total both come from this control's exposureParams.
            // imageTimeTotal must be set before SetEstimatedTimeToImage, which divides by it.
            expectedImageEndTime = DateTime.Now + exposureParams.ExposureTime;

            imageTimeTotal = exposureParams.ExposureTime;

            // Starting from the full exposure time gives 0 percent.
            SetEstimatedTimeToImage(exposureParams.ExposureTime);
        }

        private bool CanTakeImage()
        {
            if (externalTrigger == null) return true;

            return externalTrigger.CanTakeImage.Value;
        }

        #endregion

        public event EventHandler ExposureTimeChanged;
        public bool SetExposureTime(TimeSpan time)
        {
            // The event fires only when ExposureParams reports that the time actually changed.
            if (exposureParams.SetExposureTime(time))
            {
                Tools.FireHandler(ExposureTimeChanged, this);
                return true;
            }

            return false;
        }

        public event EventHandler BinningChanged;
        public bool SetXBin(int xBin)
        {
            // ExposureParams receives the event and sender and decides itself when BinningChanged
            // is raised.
            return exposureParams.SetXBin(xBin, BinningChanged, this);
        }
        public bool SetYBin(int yBin)
        {
            return exposureParams.SetYBin(yBin, BinningChanged, this);
        }

        public event EventHandler EstimatedTimeToImageUpdated;
        private void SetEstimatedTimeToImage(TimeSpan value)
        {
            estimatedTimeToImage = value;
            // Percent done of the current image: with a 10-second total and 4 seconds left, 100 -
            // 100 * 0.4 gives 60.
            imagePercentage = 100 - 100 * (estimatedTimeToImage.TotalMilliseconds / imageTimeTotal.TotalMilliseconds);
            Tools.FireHandler(EstimatedTimeToImageUpdated, this);
        }
        #endregion

        #region Properties

        #region Camera

        public ISmartHandler<TCam> Camera { get { return cameraHolder.Camera; } }

        public ISmartHandler<bool> CameraIsConnected { get { return cameraHolder.IsConnected; } }

        public ISmartHandler<CameraStatus> CameraStatus { get { return cameraHolder.Status; } }

        public ISmartHandler<string> CameraSerialNumber { get { return cameraHolder.SerialNumber; } }

        public ISmartHandler<ICameraDetails> CameraDetails { get { return cameraHolder.Details; } }

        public ISmartHandler<CameraColourMode> CameraColourMode { get { return cameraHolder.ColourMode; } }

        #endregion

        public int ID { get { return id; } }

        public ISmartHandler<CameraControlStatus> Status { get { return status; } }

        public TimeSpan ExposureTime { get { return exposureParams.ExposureTime; } }

        public int XBin { get { return exposureParams.XBin; } }

        public int YBin { get { return exposureParams.YBin; } }

        public double ImagePercent { get { return imagePercentage; } }

        public TimeSpan EstimatedTimeToImage { get { return estimatedTimeToImage; } }


        #region Image

        public ISmartFunction<IRawImage> ImageGenerated { get { return cameraHolder.ImageGenerated; } }

        #endregion

        public ICoolingControl CoolingControl { get { return cameraHolder.CoolingControl; } }

        #endregion

        #endregion
    }

    /// <summary>
    /// Passes no holder, so the base builds one around Camera.Empty.
    /// </summary>
    public class CameraControl : CameraControlBase<IControllableCamera>, ICameraControl
    {
        public CameraControl(ITimingHelper timing)
            : base(timing, null, Ixsalin.Image.Camera.Empty)
        {
        }
    }

    public class RealCameraControl : CameraControlBase<IRealCamera>, IRealCameraControl
    {
        public RealCameraControl(ITimingHelper timing)
            : base(timing, new RealCameraHolder(), Ixsalin.Image.Camera.EmptyReal)
        {
            // The cast succeeds because the base constructor was given this RealCameraHolder. The
            // hot-pixel members are the holder's own objects, captured once here.
            RealCameraHolder realHolder = cameraHolder as RealCameraHolder;
            ClearHotPixels = realHolder.ClearHotPixels;
            ReCalcHotPixels = realHolder.ReCalcHotPixels;
            CancelHotPixelCalc = realHolder.CancelHotPixelCalc;
            HotPixelCalcFinished = realHolder.HotPixelCalcFinished;
            HotPixelCalcEndTime = realHolder.HotPixelCalcEndTime;
            HotPixelCalcState = realHolder.HotPixelCalcState;
        }

        #region ICameraControlList Members

        public ISmartAction ClearHotPixels { get; private set; }

        public ISmartAction ReCalcHotPixels { get; private set; }

        public ISmartAction CancelHotPixelCalc { get; private set; }

        public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get; private set; }

        public ISmartHandler<DateTime> HotPixelCalcEndTime { get; private set; }

        public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get; private set; }

        #endregion
    }
}
