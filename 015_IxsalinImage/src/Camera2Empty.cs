/*
 * Supplies a do-nothing camera for places where no real camera is present. Camera2s.Empty holds
 * one shared Camera2Empty. Its members return shared empty parts or parts made once in its
 * constructor, so callers can use every member without null checks. Taking an image yields null,
 * and disconnecting does nothing.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class Camera2s
    {
        /// <summary>
        /// One instance is created with the class and returned on every call, so all callers share
        /// and compare the same empty camera.
        /// </summary>
        public static ICamera2 Empty { get { return empty; } }
        private static Camera2Empty empty = new Camera2Empty();
    }
    
    public class Camera2Empty : Camera2Base, ICamera2
    {
        /// <summary>
        /// Passes null to the base because no device stands behind this camera. The shown name
        /// becomes "None", and the start/stop toggle carries the label "Not Connected".
        /// </summary>
        public Camera2Empty():
            base(null)
        {
            StartStopImage = new SmartToggle("Not Connected");
            name.Value = "None";

            // These five parts are made once per instance and kept in auto-properties. The parts
            // with explicit getters below instead return shared empty objects on each get.
            CoolingControl = EmptyCreator.Create<ICoolingControl>();
            ShutterControl = EmptyCreator.Create<ICameraShutterControl>();
            CameraGain = EmptyCreator.Create<ICameraGain>();
            PreviewModeControl = EmptyCreator.Create<IPreviewModeControl>();
            ExternalTriggerControl = EmptyCreator.Create<IExternalTriggerControl>();
        }

        /// <summary>
        /// With no camera there is never an image, so callers must handle the null result.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time)
        {
            return null;
        }

        public void Disconnect()
        {
        }
        /// <summary>
        /// Shows the name value, "None" here, so lists display the empty camera as None.
        /// </summary>
        public override string ToString()
        {
            return Name.Value;
        }
        public ISmartToggle StartStopImage { get; private set; }
        public IAmpControl Amplifier { get { return AmpControlEmpty.Empty; } }
        public ICameraGain CameraGain { get; private set; }
        public ICameraSpecificOptions CameraSpecificOptions { get { return CameraSpecificOptionsEmpty.Empty; } }

        public ICameraColumnRepair ColumnRepair { get { return CameraColumnRepair.Empty; } }

        public ICoolingControl CoolingControl { get; private set; }

        public IDarkModeControl DarkModeControl { get { return DarkModeControlEmpty.Empty; } }

        public IEEPDevice EEPDevice { get { return EEPDevices.Empty; } }

        public IFilterWheel FilterWheel { get { return FilterWheelEmpty.Empty; } }

        public IFirmwareUploader FirmwareUploader { get { return FirmwareUploaders.Empty; } }

        public IGuiderControl GuiderControl { get { return GuiderControls.Empty; } }

        public IOverlappedExposureControl OverlappedExposureControl { get { return OverlappedExposureControlEmpty.App; } }
        public IPreviewModeControl PreviewModeControl { get; private set; }
        public IExternalTriggerControl ExternalTriggerControl { get; private set; }
        public IPrechargeMonitor PrechargeMonitor { get { return Image.PrechargeMonitorEmpty.Empty; } }

        public ICameraShutterControl ShutterControl { get; private set; }

        public IVoltageMonitor VoltageMonitor { get { return VoltageMonitorEmpty.Empty; } }

        public IWindowHeater WindowHeater { get { return Image.WindowHeater.Empty; } }
    }
}
