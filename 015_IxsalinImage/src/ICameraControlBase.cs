using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraControlBase<TCam> where TCam:IControllableCamera
    {
        int ID { get; }
        /// <summary>
        /// Sets the camera
        /// </summary>
        /// <param name="camera">camera to attach</param>
        /// <returns>true, if the camera was connected, else false</returns>
        bool SetCamera(TCam camera);
        void Connect();
        void Disconnect();
        bool SetExposureTime(TimeSpan time);
        bool SetXBin(int xBin);
        bool SetYBin(int yBin);

        /// <summary>
        /// stops any camera exposures and then initiates a single camera image
        /// </summary>
        void TakeSingleImage();

        /// <summary>
        /// stops any camera exposures and then initiates a camera image stream
        /// </summary>
        void StartLiveStream();

        void StopExposure();

        /// <summary>
        /// restart any stopped image stream
        /// </summary>
        void RestartExposure();

        void SetExternalTrigger(IImageTrigger externalTrigger);

        ISmartHandler<TCam> Camera { get; }

        ISmartHandler<bool> CameraIsConnected { get; }
        ISmartHandler<CameraStatus> CameraStatus { get; }
        ISmartHandler<ICameraDetails> CameraDetails { get; }
        ISmartHandler<String> CameraSerialNumber { get; }

        ISmartHandler<Image.CameraColourMode> CameraColourMode { get; }

        ISmartHandler<CameraControlStatus> Status { get; }

        ISmartFunction<IRawImage> ImageGenerated { get; }

        ICoolingControl CoolingControl { get; }

        TimeSpan ExposureTime { get; }
        event EventHandler ExposureTimeChanged;

        int XBin { get; }
        int YBin { get; }

        event EventHandler BinningChanged;

        TimeSpan EstimatedTimeToImage { get; }
        double ImagePercent { get; }
        event EventHandler EstimatedTimeToImageUpdated;
    }
}
