using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Exposes a demo camera's exposure time and its horizontal binning (XBin) as exposure
    /// settings, using the camera's own objects.
    /// </summary>
    public class DemoCamExposureSettings : IDemoCamExposureSettings
    {
        public DemoCamExposureSettings(IDemoCam2 demoCam)
        {
            ExposureTime = demoCam.ExposureTime;
            Binning = demoCam.XBin;
        }

        public ISmartRangeTimeSpan ExposureTime { get; private set; }
        public ISmartRangeInt Binning { get; private set; }
    }
}
