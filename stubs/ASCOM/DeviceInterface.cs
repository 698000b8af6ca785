// Stand-in for the ASCOM platform (not a rebuild): own minimal code for the camera interfaces and
// enums the suite's camera drivers implement. Enum values are those of the ASCOM standard.
using System.Collections;

namespace ASCOM.DeviceInterface
{
    public enum CameraStates
    {
        cameraIdle = 0,
        cameraWaiting = 1,
        cameraExposing = 2,
        cameraReading = 3,
        cameraDownload = 4,
        cameraError = 5,
    }

    public enum SensorType
    {
        Monochrome = 0,
        Color = 1,
        RGGB = 2,
        CMYG = 3,
        CMYG2 = 4,
        LRGB = 5,
    }

    public enum GuideDirections
    {
        guideNorth = 0,
        guideSouth = 1,
        guideEast = 2,
        guideWest = 3,
    }

    /// <summary>Camera driver interface, version 2.</summary>
    public interface ICameraV2
    {
        // Common to all devices.
        void SetupDialog();
        string Action(string actionName, string actionParameters);
        void CommandBlind(string command, bool raw);
        bool CommandBool(string command, bool raw);
        string CommandString(string command, bool raw);
        void Dispose();
        bool Connected { get; set; }
        string Description { get; }
        string DriverInfo { get; }
        string DriverVersion { get; }
        short InterfaceVersion { get; }
        string Name { get; }
        ArrayList SupportedActions { get; }

        // Camera.
        void AbortExposure();
        short BinX { get; set; }
        short BinY { get; set; }
        CameraStates CameraState { get; }
        int CameraXSize { get; }
        int CameraYSize { get; }
        bool CanAbortExposure { get; }
        bool CanAsymmetricBin { get; }
        bool CanGetCoolerPower { get; }
        bool CanPulseGuide { get; }
        bool CanSetCCDTemperature { get; }
        bool CanStopExposure { get; }
        double CCDTemperature { get; }
        bool CoolerOn { get; set; }
        double CoolerPower { get; }
        double ElectronsPerADU { get; }
        double FullWellCapacity { get; }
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
        double PixelSizeX { get; }
        double PixelSizeY { get; }
        void PulseGuide(GuideDirections direction, int duration);
        double SetCCDTemperature { get; set; }
        void StartExposure(double duration, bool light);
        int StartX { get; set; }
        int StartY { get; set; }
        void StopExposure();

        // Added in version 2.
        short BayerOffsetX { get; }
        short BayerOffsetY { get; }
        bool CanFastReadout { get; }
        double ExposureMax { get; }
        double ExposureMin { get; }
        double ExposureResolution { get; }
        bool FastReadout { get; set; }
        short Gain { get; set; }
        short GainMax { get; }
        short GainMin { get; }
        ArrayList Gains { get; }
        short PercentCompleted { get; }
        short ReadoutMode { get; set; }
        ArrayList ReadoutModes { get; }
        string SensorName { get; }
        SensorType SensorType { get; }
    }

    /// <summary>Camera driver interface, version 3: adds offset and sub-exposure.</summary>
    public interface ICameraV3 : ICameraV2
    {
        int Offset { get; set; }
        int OffsetMax { get; }
        int OffsetMin { get; }
        ArrayList Offsets { get; }
        double SubExposureDuration { get; set; }
    }
}
