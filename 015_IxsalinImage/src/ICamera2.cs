/*
 * Defines the second-generation camera, which takes its details and exposure parameters from
 * ICameraDetails2 and IExposureParams2. It adds a device connection, observable status, exposure
 * start and end times, download progress, exposure mode and fast-mode frame statistics. Imaging is
 * started and stopped through a toggle, images arrive through ImageGenerated, and each optional
 * hardware feature sits behind its own control object. ICamera2Manager exposes the cameras as an
 * updatable array together with an EmptyCam.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICamera2 : ICameraDetails2, IExposureParams2
    {
        IDeviceConnection Connection { get; }
        ISmartHandler<CameraStatus> Status { get; }
        ISmartHandler<DateTime> ExposureStartTime { get; }
        ISmartHandler<DateTime> ExposureEndTime { get; }
        ISmartHandler<int> DownloadPercent { get; }
        ISetableSmartHandler<CameraExposureMode> ExposureMode { get; }
        ISmartHandler<double> FastModeFPS { get; }
        ISmartHandler<int> FastDroppedFrames { get; }

        ISmartHandler<bool> HandlesSet { get; }

        ISmartToggle StartStopImage { get; }
        ISmartFunction<IRawImage> ImageGenerated { get; }

        /// <summary>
        /// Takes a single exposure of the given length and returns the raw image directly to the
        /// caller.
        /// </summary>
        IRawImage TakeQuickImage(TimeSpan time);

        void SetImagePixelList(IPixelListEditor pixels);
        void SetImageTrigger(IImageTrigger trigger);

        IAmpControl Amplifier { get; }
        ICameraGain CameraGain { get; }
        ICameraSpecificOptions CameraSpecificOptions { get; }
        ICameraColumnRepair ColumnRepair { get; }
        ICoolingControl CoolingControl { get; }
        IDarkModeControl DarkModeControl { get; }
        IEEPDevice EEPDevice { get; }
        IFilterWheel FilterWheel { get; }
        IFirmwareUploader FirmwareUploader { get; }
        IGuiderControl GuiderControl { get; }
        IOverlappedExposureControl OverlappedExposureControl { get; }
        IPreviewModeControl PreviewModeControl { get; }
        IPrechargeMonitor PrechargeMonitor { get; }
        ICameraShutterControl ShutterControl { get; }
        IVoltageMonitor VoltageMonitor { get; }
        IWindowHeater WindowHeater { get; }
        IExternalTriggerControl ExternalTriggerControl { get; }

        void Disconnect();
    }

    public interface ICamera2Manager : IArray<ICamera2>, ISimpleUpdatable
    {
        ICamera2 EmptyCam { get; }
    }
}
