/*
 * View model base for the camera apps (011, 033): the connection texts of SimpleCamera2AppVM, the
 * app's image filter, viewer and histogram, the exposure settings of the active camera, and the
 * full-screen control handed to the image control.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    public class CameraAppWPFVM : SimpleCamera2AppVM
    {
        private ICameraApp app;

        public CameraAppWPFVM(ITimingHelper timing, ICameraApp app, bool allowPowerSaveDuringLongExp)
            : this(timing, app, null, allowPowerSaveDuringLongExp)
        {
        }

        public CameraAppWPFVM(ITimingHelper timing, ICameraApp app, IFullScreenControl fullScreenControl, bool allowPowerSaveDuringLongExp)
            : base(timing, app)
        {
            this.app = app;
            FullScreenControl = fullScreenControl;
            ExposureSettings = AddChild(new ExposureSettingsVM(app.ActiveCamera, allowPowerSaveDuringLongExp: allowPowerSaveDuringLongExp));
        }

        public IImageFilter ImageFilter { get { return app.ImageFilter; } }
        public IImageViewer ImageViewer { get { return app.ImageViewer; } }
        public IImageHistogram ImageHistogram { get { return app.ImageHistogram; } }
        public ExposureSettingsVM ExposureSettings { get; private set; }
        public IFullScreenControl FullScreenControl { get; private set; }
    }
}
