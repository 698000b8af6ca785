/*
 * Holds the view-model state of an image viewer. The bitmap and pre-filter image are taken
 * straight from the image filter. The camera region handlers (origin, size and a scroll offset)
 * are rewritten to the full camera frame whenever the camera's width or height handler changes.
 * Viewer options such as flips, quality, zoom, crosshair, mouse actions and rotation live in
 * settable handlers whose defaults are set in the constructor. Clicks passed to OnCustomClick are
 * forwarded to CustomClick subscribers as CustomClickPoint values.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Immutable pixel coordinate; the ": this()" call zero-initialises the struct so that its
    /// auto-properties can be assigned in the constructor.
    /// </summary>
    public struct CustomClickPoint
    {
        public CustomClickPoint(int x, int y)
            : this() { X = x; Y = y; }

        public int X { get; private set; }
        public int Y { get; private set; }
    }

    public class ImageViewer : BaseTimeListener, IImageViewer, IImageViewerSettings
    {
        private SmartFunction<CustomClickPoint> customClick;
        /// <summary>
        /// Created spanning Double.MinValue to Double.MaxValue, so zoom is effectively unbounded
        /// until SetZoomLimits narrows it.
        /// </summary>
        private SmartRangeDouble zoomValue;

        private IImageViewerCamera camera;
        // Region Of Interest
        private SmartHandler<int> dragOffsetX, dragOffsetY, cameraX, cameraY, cameraWidth, cameraHeight;

        /// <summary>
        /// showResizeButtonOnInit sets the Resize button's initial flag; timing defaults to null
        /// and is passed to the base.
        /// </summary>
        public ImageViewer(IImageViewerCamera camera, IImageFilter imageFilter, bool showResizeButtonOnInit = true, ITimingHelper timing = null)
            : base(timing)
        {
            this.camera = camera;
            // bitmap
            this.PreFilterImage = imageFilter.PreFilterImage;
            this.Bitmap = imageFilter.Bitmap;
            // cameradimension
            this.dragOffsetX = new SmartHandler<int>(0);
            this.dragOffsetY = new SmartHandler<int>(0);
            this.cameraX = new SmartHandler<int>(0);
            this.cameraY = new SmartHandler<int>(0);
            this.cameraWidth = new SmartHandler<int>(0);
            this.cameraHeight = new SmartHandler<int>(0);
            // A change to either dimension resets the region to origin 0,0 with the camera's
            // current width and height.
            AddListen(camera.CameraWidth, UpdateCameraDimensions, false);
            AddListen(camera.CameraHeight, UpdateCameraDimensions, false);

            // subframedimensions
            this.Subframe = camera.Subframe;
            // float info
            this.ReportMouseImageValue = new SmartHandler<bool>(false);
            this.MouseImageX = new SmartHandler<int>(0);
            this.MouseImageY = new SmartHandler<int>(0);
            this.MouseImageValue = new SmartHandler<float>(0.0f);
            // buttons
            this.Resize = new ImageViewerButton("Resize", showResizeButtonOnInit, SmartAction.DoNothing);
            this.FullScreen = new ImageViewerButton("Full", false, SmartAction.DoNothing);
            this.UnFullScreen = new ImageViewerButton("Small", false, SmartAction.DoNothing);
            this.PopOut = new ImageViewerButton("Pop Out", false, SmartAction.DoNothing);

            this.customClick = new SmartFunction<CustomClickPoint>();
            this.XFlip = new SmartHandler<bool>(false);
            this.YFlip = new SmartHandler<bool>(false);

            // Defaults to showing raw pixels.
            this.Quality = new SmartHandler<ImageQualityType>(ImageQualityType.RawPixels);
            this.zoomValue = SmartRangeDouble.CreateLinear(Double.MinValue, Double.MaxValue, 1.0, 1.0);

            this.CrosshairMode = new SmartHandler<CrosshairMode>(Ixsalin.Image.CrosshairMode.None);
            this.SubFrameMode = new SmartHandler<bool>(false);
            this.LeftMouseAction = new SmartHandler<ImageViewerMouseAction>(ImageViewerMouseAction.Drag);
            this.RightMouseAction = new SmartHandler<ImageViewerMouseAction>(ImageViewerMouseAction.Subframe);
            this.ShowPixelValue = new SmartHandler<bool>(false);

            Rotation = new SmartHandler<RotationDegree>(RotationDegree.Rotate0);
        }

        public void OnRectangle(ImageViewerMouseAction action, int x, int y, int w, int h)
        {
        }

        public void OnCustomClick(int x, int y)
        {
            // Wraps the coordinates so that each CustomClick subscriber receives them as one
            // point.
            this.customClick.FireUpdated(new CustomClickPoint(x, y));
        }

        public void SetZoomLimits(double min, double max)
        {
            // Replaces the wide initial limits with min and max, passing the same 1.0 arguments as
            // at construction.
            this.zoomValue.SetLinear(min, max, 1.0, 1.0);
        }

        public void UpdateCameraDimensions()
        {
            // Uses the full camera frame from 0,0; this is the listener attached to CameraWidth
            // and CameraHeight.
            UpdateCameraDimensions(0, 0, camera.CameraWidth.Value, camera.CameraHeight.Value);
        }

        public void UpdateCameraDimensions(int x, int y, int width, int height)
        {
            this.cameraX.Value = x;
            this.cameraY.Value = y;
            this.cameraWidth.Value = width;
            this.cameraHeight.Value = height;

            // for scrollbar
            this.dragOffsetX.Value = x / 4;
            // Integer division truncates toward zero for both offsets: a coordinate of 1000 gives
            // 250, 3 gives 0, and -5 gives -1.
            this.dragOffsetY.Value = y / 4;
        }

        public ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get; private set; }
        public ISmartHandler<IIxsalinBitmap> Bitmap { get; private set; }
        /// <summary>
        /// The region handlers are exposed read-only; after construction, only
        /// UpdateCameraDimensions writes them within this class.
        /// </summary>
        public ISmartHandler<int> DragOffsetX { get { return this.dragOffsetX; } }
        public ISmartHandler<int> DragOffsetY { get { return this.dragOffsetY; } }
        public ISmartHandler<int> CameraX { get { return this.cameraX; } }
        public ISmartHandler<int> CameraY { get { return this.cameraY; } }
        public ISmartHandler<int> CameraWidth { get { return this.cameraWidth; } }
        public ISmartHandler<int> CameraHeight { get { return this.cameraHeight; } }
        public ISubframe Subframe
        {
            get;
            private set;
        }
        public ISetableSmartHandler<bool> ReportMouseImageValue { get; private set; }
        public ISetableSmartHandler<int> MouseImageX { get; private set; }
        public ISetableSmartHandler<int> MouseImageY { get; private set; }
        public ISetableSmartHandler<float> MouseImageValue { get; private set; }
        public IImageViewerButton Resize { get; private set; }
        public IImageViewerButton FullScreen { get; private set; }
        public IImageViewerButton UnFullScreen { get; private set; }
        public IImageViewerButton PopOut { get; private set; }
        public ISmartFunction<CustomClickPoint> CustomClick { get { return this.customClick; } }
        public ISetableSmartHandler<bool> XFlip { get; private set; }
        public ISetableSmartHandler<bool> YFlip { get; private set; }
        public ISetableSmartHandler<ImageQualityType> Quality { get; private set; }
        public ISmartRangeDouble ZoomValue { get { return this.zoomValue; } }
        public ISetableSmartHandler<CrosshairMode> CrosshairMode { get; private set; }
        public ISetableSmartHandler<bool> SubFrameMode { get; private set; }
        public ISetableSmartHandler<ImageViewerMouseAction> LeftMouseAction { get; private set; }
        public ISetableSmartHandler<ImageViewerMouseAction> RightMouseAction { get; private set; }
        public ISetableSmartHandler<bool> ShowPixelValue { get; private set; }
        public ISetableSmartHandler<RotationDegree> Rotation { get; private set; }
    }
}
