using System.Collections;
using ASCOM.DeviceInterface;

namespace CameraDriver.Core.Model
{
    /// <summary>
    /// The camera behind the ASCOM driver: the camera members of <see cref="ICameraV3"/>, and Disconnect.
    /// </summary>
    public interface IASCOMCamera
    {
        void Disconnect();
        void AbortExposure();
        short BayerOffsetX { get; }
        short BayerOffsetY { get; }
        short BinX { get; set; }
        short BinY { get; set; }
        double CCDTemperature { get; }
        CameraStates CameraState { get; }
        int CameraXSize { get; }
        int CameraYSize { get; }
        bool CanAbortExposure { get; }
        bool CanAsymmetricBin { get; }
        bool CanFastReadout { get; }
        bool CanGetCoolerPower { get; }
        bool CanPulseGuide { get; }
        bool CanSetCCDTemperature { get; }
        bool CanStopExposure { get; }
        bool CoolerOn { get; set; }
        double CoolerPower { get; }
        double ElectronsPerADU { get; }
        double ExposureMax { get; }
        double ExposureMin { get; }
        double ExposureResolution { get; }
        bool FastReadout { get; set; }
        double FullWellCapacity { get; }
        short Gain { get; set; }
        short GainMax { get; }
        short GainMin { get; }
        ArrayList Gains { get; }
        bool HasShutter { get; }
        double HeatSinkTemperature { get; }
        object ImageArray { get; }
        object ImageArrayVariant { get; }
        bool ImageReady { get; }
        bool IsPulseGuiding { get; }
        double LastExposureDuration { get; }
        string LastExposureStartTime { get; }
        int MaxADU { get; }
        short MaxBinX { get; }
        short MaxBinY { get; }
        int NumX { get; set; }
        int NumY { get; set; }
        short PercentCompleted { get; }
        double PixelSizeX { get; }
        double PixelSizeY { get; }
        void PulseGuide(GuideDirections Direction, int Duration);
        short ReadoutMode { get; set; }
        ArrayList ReadoutModes { get; }
        string SensorName { get; }
        SensorType SensorType { get; }
        double SetCCDTemperature { get; set; }
        void StartExposure(double Duration, bool Light);
        int StartX { get; set; }
        int StartY { get; set; }
        void StopExposure();
        int Offset { get; set; }
        int OffsetMax { get; }
        int OffsetMin { get; }
        ArrayList Offsets { get; }
        double SubExposureDuration { get; set; }
    }
}
