/*
 * Forwards an IImageViewer through one long-lived holder per member, so bindings made against this
 * object survive when the underlying viewer is swapped. Set records the viewer, then either points
 * each holder at the matching member of it or, given null, clears every holder; Clear is
 * Set(null). The three action methods pass their arguments on to the current viewer and silently
 * do nothing while none is set.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class ImageViewerHolder : IImageViewer
    {
        #region Private
        /// <summary>
        /// The current target of the forwarding methods, null between Clear and the next Set.
        /// </summary>
        private IImageViewer viewer;
        /// <summary>
        /// One holder per IImageViewer member. The read-only ones (bitmap, drag offsets, camera
        /// geometry) are SmartHandlerHolder, and those callers may write are
        /// SmartSettableHandlerHolder. The subframe, buttons, click function and zoom range have
        /// dedicated holder types.
        /// </summary>
        private SmartFireAndForgetHolder<IPreFilteredImage> preFilterImage;
        private SmartHandlerHolder<IIxsalinBitmap> bitmap;
        private SmartHandlerHolder<int> dragOffsetX, dragOffsetY;
        private SmartHandlerHolder<int> cameraX, cameraY, cameraWidth, cameraHeight;
        private SubframeHolder subframe;
        private SmartSettableHandlerHolder<bool> reportMouseImageValue;
        private SmartSettableHandlerHolder<int> mouseImageX, mouseImageY;
        private SmartSettableHandlerHolder<float> mouseImageValue;
        /// <summary>
        /// The four buttons are ImageViewerButtonHolder instances, so each can be rebound to the
        /// viewer's own button without replacing the object returned by Resize, FullScreen,
        /// UnFullScreen or PopOut.
        /// </summary>
        private ImageViewerButtonHolder resize;
        private ImageViewerButtonHolder fullScreen;
        private ImageViewerButtonHolder unFullScreen;
        private ImageViewerButtonHolder popOut;
        private SmartFunctionHolder<CustomClickPoint> customClick;
        private SmartSettableHandlerHolder<bool> xFlip;
        private SmartSettableHandlerHolder<bool> yFlip;
        private SmartSettableHandlerHolder<ImageQualityType> quality;
        private SmartRangeDoubleHolder zoomValue;
        private SmartSettableHandlerHolder<CrosshairMode> crosshairMode;
        private SmartSettableHandlerHolder<bool> subFrameMode;
        private SmartSettableHandlerHolder<ImageViewerMouseAction> leftMouseAction, rightMouseAction;
        private SmartSettableHandlerHolder<bool> showPixelValue;
        private SmartSettableHandlerHolder<RotationDegree> rotation;
        #endregion

        /// <summary>
        /// The settable holders get starting values that apply before the first Set: false flags,
        /// zero mouse data, RawPixels quality, no crosshair or mouse actions and no rotation. The
        /// other holders are built without one.
        /// </summary>
        public ImageViewerHolder()
        {
            preFilterImage = new SmartFireAndForgetHolder<IPreFilteredImage>();
            bitmap = new SmartHandlerHolder<IIxsalinBitmap>();
            dragOffsetX = new SmartHandlerHolder<int>();
            dragOffsetY = new SmartHandlerHolder<int>();
            cameraX = new SmartHandlerHolder<int>();
            cameraY = new SmartHandlerHolder<int>();
            cameraWidth = new SmartHandlerHolder<int>();
            cameraHeight = new SmartHandlerHolder<int>();
            subframe = new SubframeHolder();
            reportMouseImageValue = new SmartSettableHandlerHolder<bool>(false);
            mouseImageX = new SmartSettableHandlerHolder<int>(0);
            mouseImageY = new SmartSettableHandlerHolder<int>(0);
            mouseImageValue = new SmartSettableHandlerHolder<float>(0);
            resize = new ImageViewerButtonHolder();
            fullScreen = new ImageViewerButtonHolder();
            unFullScreen = new ImageViewerButtonHolder();
            popOut = new ImageViewerButtonHolder();
            customClick = new SmartFunctionHolder<CustomClickPoint>(null);
            xFlip = new SmartSettableHandlerHolder<bool>(false);
            yFlip = new SmartSettableHandlerHolder<bool>(false);
            quality = new SmartSettableHandlerHolder<ImageQualityType>(ImageQualityType.RawPixels);
            zoomValue = new SmartRangeDoubleHolder();
            crosshairMode = new SmartSettableHandlerHolder<CrosshairMode>(Ixsalin.Image.CrosshairMode.None);
            subFrameMode = new SmartSettableHandlerHolder<bool>(false);
            leftMouseAction = new SmartSettableHandlerHolder<ImageViewerMouseAction>(ImageViewerMouseAction.None);
            rightMouseAction = new SmartSettableHandlerHolder<ImageViewerMouseAction>(ImageViewerMouseAction.None);
            showPixelValue = new SmartSettableHandlerHolder<bool>(false);
            rotation = new SmartSettableHandlerHolder<RotationDegree>(RotationDegree.Rotate0);
        }

        public void Clear()
        {
            // Same as Set(null); afterwards the action methods do nothing.
            this.Set(null);
        }

        public void Set(IImageViewer viewer)
        {
            // Stored before the branch so the forwarding methods follow the new viewer at once, or
            // become no-ops on null.
            this.viewer = viewer;
            if (viewer == null)
            {
                // Every holder is cleared, the nested subframe and button holders included. A
                // member added to the class needs a line here and a matching one in the else
                // branch.
                this.preFilterImage.Clear();
                this.bitmap.Clear();
                this.dragOffsetX.Clear();
                this.dragOffsetY.Clear();

                this.cameraX.Clear();
                this.cameraY.Clear();
                this.cameraWidth.Clear();
                this.cameraHeight.Clear();

                this.subframe.Clear();

                this.reportMouseImageValue.Clear();
                this.mouseImageX.Clear();
                this.mouseImageY.Clear();
                this.mouseImageValue.Clear();

                this.resize.Clear();
                this.fullScreen.Clear();
                this.unFullScreen.Clear();
                this.popOut.Clear();
                this.customClick.Clear();
                this.xFlip.Clear();
                this.yFlip.Clear();
                this.quality.Clear();
                this.zoomValue.Clear();
                this.crosshairMode.Clear();
                this.subFrameMode.Clear();
                this.leftMouseAction.Clear();
                this.rightMouseAction.Clear();
                this.showPixelValue.Clear();
                this.rotation.Clear();
            }
            else
            {
                // Each holder is rebound to the viewer's matching member. The holder objects are
                // reused, so references already handed out by the properties stay valid.
                this.preFilterImage.Set(viewer.PreFilterImage);
                this.bitmap.SetHandler(viewer.Bitmap);
                this.dragOffsetX.SetHandler(viewer.DragOffsetX);
                this.dragOffsetY.SetHandler(viewer.DragOffsetY);

                this.cameraX.SetHandler(viewer.CameraX);
                this.cameraY.SetHandler(viewer.CameraY);
                this.cameraWidth.SetHandler(viewer.CameraWidth);
                this.cameraHeight.SetHandler(viewer.CameraHeight);
                // The subframe is handed to SubframeHolder.Set as a whole rather than per
                // coordinate.
                this.subframe.Set(viewer.Subframe);

                this.reportMouseImageValue.SetHandler(viewer.ReportMouseImageValue);
                this.mouseImageX.SetHandler(viewer.MouseImageX);
                this.mouseImageY.SetHandler(viewer.MouseImageY);
                this.mouseImageValue.SetHandler(viewer.MouseImageValue);

                // Buttons go through ImageViewerButtonHolder.Set, which rebinds their content,
                // visibility and action separately.
                this.resize.Set(viewer.Resize);
                this.fullScreen.Set(viewer.FullScreen);
                this.unFullScreen.Set(viewer.UnFullScreen);
                this.popOut.Set(viewer.PopOut);
                // The click function and the pre-filter stream use their holders' Set, and the
                // zoom range is taken over with SetFrom.
                this.customClick.Set(viewer.CustomClick);
                this.xFlip.SetHandler(viewer.XFlip);
                this.yFlip.SetHandler(viewer.YFlip);
                this.quality.SetHandler(viewer.Quality);
                this.zoomValue.SetFrom(viewer.ZoomValue);
                this.crosshairMode.SetHandler(viewer.CrosshairMode);
                this.subFrameMode.SetHandler(viewer.SubFrameMode);
                this.leftMouseAction.SetHandler(viewer.LeftMouseAction);
                this.rightMouseAction.SetHandler(viewer.RightMouseAction);
                this.showPixelValue.SetHandler(viewer.ShowPixelValue);
                this.rotation.SetHandler(viewer.Rotation);
            }
        }

        /// <summary>
        /// Dropped when no viewer is set; otherwise passed through unchanged.
        /// </summary>
        public void OnRectangle(ImageViewerMouseAction action, int x, int y, int w, int h)
        {
            if (this.viewer == null) return;
            this.viewer.OnRectangle(action, x, y, w, h);
        }

        /// <summary>
        /// Dropped when no viewer is set; the coordinates are forwarded as given.
        /// </summary>
        public void OnCustomClick(int x, int y)
        {
            if (this.viewer == null) return;
            this.viewer.OnCustomClick(x, y);
        }

        /// <summary>
        /// Dropped when no viewer is set, so dimensions reported before the first Set are not
        /// replayed later.
        /// </summary>
        public void UpdateCameraDimensions(int x, int y, int width, int height)
        {
            if (this.viewer == null) return;
            this.viewer.UpdateCameraDimensions(x, y, width, height);
        }

        /// <summary>
        /// Each property returns its holder rather than the wrapped viewer's object, which is why
        /// it stays usable across Set and Clear.
        /// </summary>
        public ISmartFireAndForget<IPreFilteredImage> PreFilterImage
        {
            get { return preFilterImage; }
        }

        public ISmartHandler<IIxsalinBitmap> Bitmap
        {
            get { return bitmap; }
        }

        public ISmartHandler<int> DragOffsetX
        {
            get { return dragOffsetX; }
        }

        public ISmartHandler<int> DragOffsetY
        {
            get { return dragOffsetY; }
        }

        public ISmartHandler<int> CameraX
        {
            get { return cameraX; }
        }

        public ISmartHandler<int> CameraY
        {
            get { return cameraY; }
        }

        public ISmartHandler<int> CameraWidth
        {
            get { return cameraWidth; }
        }

        public ISmartHandler<int> CameraHeight
        {
            get { return cameraHeight; }
        }

        public ISubframe Subframe
        {
            get { return subframe; }
        }

        public ISetableSmartHandler<bool> ReportMouseImageValue
        {
            get { return reportMouseImageValue; }
        }

        public ISetableSmartHandler<int> MouseImageX
        {
            get { return mouseImageX; }
        }

        public ISetableSmartHandler<int> MouseImageY
        {
            get { return mouseImageY; }
        }

        public ISetableSmartHandler<float> MouseImageValue
        {
            get { return mouseImageValue; }
        }

        /// <summary>
        /// Returns the button holder, whose content and visibility follow whichever viewer is set.
        /// </summary>
        public IImageViewerButton Resize 
        {
            get { return resize; }
        }

        public IImageViewerButton FullScreen
        {
            get { return fullScreen; }
        }

        public IImageViewerButton UnFullScreen
        {
            get { return unFullScreen; }
        }

        public IImageViewerButton PopOut
        {
            get { return popOut; }
        }

        public ISmartFunction<CustomClickPoint> CustomClick
        {
            get { return customClick; }
        }

        public ISetableSmartHandler<bool> XFlip
        {
            get { return this.xFlip; }
        }
        public ISetableSmartHandler<bool> YFlip
        {
            get { return this.yFlip; }
        }
        public ISetableSmartHandler<ImageQualityType> Quality
        {
            get { return this.quality; }
        }
        public ISmartRangeDouble ZoomValue
        {
            get { return zoomValue; }
        }
        public ISetableSmartHandler<CrosshairMode> CrosshairMode
        {
            get { return this.crosshairMode; }
        }
        public ISetableSmartHandler<bool> SubFrameMode
        {
            get { return subFrameMode; }
        }
        public ISetableSmartHandler<ImageViewerMouseAction> LeftMouseAction
        {
            get { return this.leftMouseAction; }
        }
        public ISetableSmartHandler<ImageViewerMouseAction> RightMouseAction
        {
            get { return this.rightMouseAction; }
        }
        public ISetableSmartHandler<bool> ShowPixelValue
        {
            get { return showPixelValue; }
        }
        public ISetableSmartHandler<RotationDegree> Rotation
        {
            get { return rotation; }
        }
    }
}
