/*
 * Builds the main camera tab from one imager. It reuses the camera's start/stop toggle and the
 * autosaver's toggle, and adds a toggle that switches the exposure mode between live stream and
 * single image. It also creates the exposure, filter wheel, subframe, cooling and autosave
 * editors, each bound to that imager's parts.
 */
using System;
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class MainCameraTabVM : VMBaseCore
    {
        public MainCameraTabVM(ITimingHelper timing, IImager mainImager)
        {
            TakeImage = mainImager.Camera.StartStopImage;
            // Turning this toggle on sets the LiveStream exposure mode and turning it off sets
            // SingleImage; both labels are empty.
            LoopExposure = new SmartToggle(() => mainImager.Camera.ExposureMode.Value = CameraExposureMode.LiveStream, string.Empty,
                                            () => mainImager.Camera.ExposureMode.Value = CameraExposureMode.SingleImage, string.Empty);
            AutoSave = mainImager.AutoSaver.AutoSave;
            // These flags match the ones the guide tab passes to its exposure editor.
            ExposureSettings = new ExposureSettingsVM(mainImager.Camera, true, true, true, false, false, false);
            FilterWheel = new FilterWheelVM(mainImager.FilterWheel);
            Subframe = new SubframeVM(mainImager.Camera.Subframe);
            Cooling = new CoolingControlVM(mainImager.Camera.CoolingControl, mainImager.Camera.CameraSpecificOptions);
            ImageAutoSaver = new ImageAutoSaverVM(mainImager.AutoSaver, false);
        }

        public ISmartToggle TakeImage { get; private set; }

        public ISmartToggle LoopExposure { get; private set; }

        public ISmartToggle AutoSave { get; private set; }

        public ExposureSettingsVM ExposureSettings { get; private set; }

        public FilterWheelVM FilterWheel { get; private set; }

        public SubframeVM Subframe { get; private set; }

        public CoolingControlVM Cooling { get; private set; }

        public ImageAutoSaverVM ImageAutoSaver { get; private set; }
    }
}
