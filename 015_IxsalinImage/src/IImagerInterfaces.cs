/*
 * Two contracts gather an imaging setup in one place. IImager gives read-only access to the
 * device, processing, sequencing and settings objects. IImagerManager adds the connection and the
 * per-device manager objects.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImager
    {
        ICamera2 Camera { get; }
        IFilterWheel FilterWheel { get; }
        IFocuser Focuser { get; }
        IAutoFocuser AutoFocuser { get; }
        IGuiderControl Guider { get; }
        IAutoGuider AutoGuider { get; }
        IImageAutoSaver AutoSaver { get; }

        IImageFilter ImageFilter { get; }
        IImageHistogram ImageHistogram { get; }

        ISequencer2 Sequencer { get; }
        ISequenceManager SequenceManager { get; }

        IExposureSettings ExposureSettings { get; }
        IImageSettings ImageSettings { get; }

        IImageControlSettings ImageControlSettings { get; }
    }

    /// <summary>
    /// Every IImagerManager is also an IImager, so it can be passed wherever only device access is
    /// needed.
    /// </summary>
    public interface IImagerManager : IImager
    {
        IDeviceConnection Connection { get; }
        IDeviceManagerCamera CameraManager { get; }
        IFilterWheelManager FilterWheelManager { get; }
        IFocuserManager FocuserManager { get; }
        IGuiderControlManager GuiderManager { get; }
    }
}
