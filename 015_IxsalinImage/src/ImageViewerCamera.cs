/*
 * Supplies the viewer's dimensions from one of two sources. It can reuse a camera's own
 * pixel-count handlers and subframe object, or it can wrap a fixed width and height in new
 * handlers with a Subframe sized to match.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageViewerCamera : IImageViewerCamera
    {
        public ImageViewerCamera(ICamera2 camera)
        {
            this.CameraWidth = camera.NmrPixelsX;
            this.CameraHeight = camera.NmrPixelsY;

            this.Subframe = camera.Subframe;
        }

        public ImageViewerCamera(int width, int height)
        {
            this.CameraWidth = new SmartHandler<int>(width);
            this.CameraHeight = new SmartHandler<int>(height);

            this.Subframe = new Subframe(width, height);
        }

        public ISmartHandler<int> CameraWidth { get; private set; }
        public ISmartHandler<int> CameraHeight { get; private set; }
        public ISubframe Subframe { get; private set; }
    }
}
