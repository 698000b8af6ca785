/*
 * Routes mouse down, move and up events from an image view to handlers chosen by Mode. StarDisplay
 * pans the view by rewriting the offset of the image element's render transform. ZoomBox draws a
 * rectangle locked to the image's aspect ratio and then rescales the transform to fit it.
 * CustomClick and CustomBox shift points by offset and pass them to the CustomClick or CustomDrag
 * handler. The mouseDown flag and the stored start points link each press to its later moves and
 * release. Set must be called before mouse events arrive, and the zoom box also needs
 * SetZoomBoxRect and SetImage.
 */
using System;
using Ixsalin.Controls;
using Ixsalin.Core;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace Ixsalin.Controls
{
    partial class ImageControlMouseControl
    {
        private int count;
        private IImageCoordConverter converter;
        private UIElement imageElement;
        private UIElement controlElement;
        private IZoomLevelControl zoomLevelControl;
        /// <summary>
        /// The press position in control coordinates and the transform offset at that moment. Each
        /// later move is measured against these.
        /// </summary>
        private Point dragMouseStart;
        private Point dragScreenStart;
        /// <summary>
        /// Shared by the pan and zoom box modes for detecting double-clicks within 300 ms.
        /// </summary>
        private DateTime lastClick;
        private bool mouseDown;
        private Point mouseStart;
        private Point imageStart;
        private Rectangle zoomBoxRectangle;
        /// <summary>
        /// Subtracted from every point in the custom modes before it is handed to the handlers.
        /// </summary>
        private Point2D offset;
        private Point2D scale;
        /// <summary>
        /// The custom box corners are kept in image coordinates, together with the scale at which
        /// they were stored, so UpdateOffset can redraw the box after the view changes.
        /// </summary>
        private Point2D customBoxScale;
        private Point2D customBoxStart;
        private Point2D customBoxEnd;
        private Action assertResize;
        private Action <Point, double> zoomIn;
        private Action<Point, double> zoomOut;
        
        public ImageControlMouseControl(Action assertResize, Action <Point, double> zoomIn, Action<Point, double> zoomOut)
        {
            this.zoomIn = zoomIn;
            this.zoomOut = zoomOut;
            this.assertResize = assertResize;
            // These defaults apply until the caller changes them. Mode is read on every event, so
            // changing it in the middle of a drag sends the release to a different handler.
            Mode = ImageControlMouseMode.StarDisplay;
            RelativeMode = ImageControlRelativeMouseMode.RelativeToImage;
        }

        public void Set(UIElement imageElement, UIElement controlElement, IImageCoordConverter converter)
        {
            this.converter = converter;
            this.imageElement = imageElement;
            this.controlElement = controlElement;
        }

        public void Refresh()
        {
            
        }

        /// <summary>
        /// Once a converter is set, the stored image-space corners are converted back to display
        /// points and sent to CustomDrag again, so the box follows pans and zooms. Until a box has
        /// been ended, the corners hold default Point2D values.
        /// </summary>
        public void UpdateOffset(Point2D offset, Point2D scale)
        {
            
            this.offset = offset;
            this.scale = scale;
            if ((customBoxScale.DistanceTo(scale) > double.MinValue) && (converter != null))
            {
                Point2D start = converter.ConvertToDisplayPoint(customBoxStart);
                Point2D end = converter.ConvertToDisplayPoint(customBoxEnd);
                if (CustomDrag != null)
                {
                    CustomDrag.OnMouseDrag(start, end, converter);
                }
                customBoxScale = scale;
            }
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            Point point = GetPoint(e);
            switch (Mode)
            {
                default:
                // Any mode without a case falls through with Disabled and is ignored.
                case ImageControlMouseMode.Disabled:
                    break;
                case ImageControlMouseMode.StarDisplay:
                    StartDrag(e);
                    break;
                case ImageControlMouseMode.ZoomBox:
                    StartZoomBox(e);
                    break;
                case ImageControlMouseMode.CustomClick:
                    StartCustomClick(e);
                    break;
                case ImageControlMouseMode.CustomBox:
                    StartCustomBox(e);
                    break;
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            Point point = GetPoint(e);
            switch (Mode)
            {
                default:
                case ImageControlMouseMode.Disabled:
                    break;
                case ImageControlMouseMode.StarDisplay:
                    UpdateDragLocation(e);
                    break;
                case ImageControlMouseMode.ZoomBox:
                    UpdateZoomBox(e);
                    break;            
                case ImageControlMouseMode.CustomBox:
                    UpdateCustomBox(e);
                    break;
                // A custom click is reported only on release, so moves are ignored in this mode.
                case ImageControlMouseMode.CustomClick :
                    break;
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            Point point = GetPoint(e);
            switch (Mode)
            {
                default:
                case ImageControlMouseMode.Disabled:
                    break;
                case ImageControlMouseMode.StarDisplay:
                    EndDrag(e);
                    break;
                case ImageControlMouseMode.ZoomBox:
                    EndZoomBox(e);
                    break;
                case ImageControlMouseMode.CustomClick:
                    EndCustomClick(e);
                    break;
                case ImageControlMouseMode.CustomBox:
                    EndCustomBox(e);
                    break;
            }
        }

        /// <summary>
        /// Returns (0,0) if RelativeMode matches neither case.
        /// </summary>
        private Point GetPoint(MouseEventArgs e)
        {
            Point point = new Point();
            switch (RelativeMode)
            {
                case ImageControlRelativeMouseMode.RelativeToImage:
                    point= e.GetPosition(imageElement);
                    break;
                case ImageControlRelativeMouseMode.RelativeToControl:
                    point = e.GetPosition(controlElement);
                    break;
            }
            return point;
        }

        private void StartCustomClick(MouseEventArgs e)
        {
            mouseDown = true;
            Point point = GetPoint(e);
            // With a point of (150,80) and an offset of (50,20), (100,60) is stored.
            point = new Point(point.X - offset.X, point.Y - offset.Y);
            mouseStart = point;
        }

        /// <summary>
        /// Reports the release point, shifted by offset in the same way as the press.
        /// </summary>
        private void EndCustomClick(MouseEventArgs e)
        {
            if (!mouseDown)
            {
                return;
            }
            mouseDown = false;
            Point point = GetPoint(e);
            point = new Point(point.X - offset.X, point.Y - offset.Y);     
            if (CustomClick != null)
            {
                CustomClick.OnMouseClick(new Point2D(point.X, point.Y), converter);
            }
        }

        private void StartCustomBox(MouseEventArgs e)
        {
            mouseDown = true;
            Point point = GetPoint(e);
            point = new Point(point.X - offset.X, point.Y - offset.Y);
            mouseStart = point;
        }

        /// <summary>
        /// Sends the press point and the current point on each move, so the handler can redraw the
        /// rubber band as the mouse moves.
        /// </summary>
        private void UpdateCustomBox(MouseEventArgs e)
        {
            if (!mouseDown)
            {
                return;
            }
            Point point = GetPoint(e);
            point = new Point(point.X - offset.X, point.Y - offset.Y);
            if (CustomDrag != null)
            {
                CustomDrag.OnMouseDrag(new Point2D(mouseStart.X, mouseStart.Y), new Point2D(point.X, point.Y), converter);
            }
        }

        /// <summary>
        /// Sends the final box, then stores its corners in image coordinates and records the
        /// current scale for UpdateOffset.
        /// </summary>
        private void EndCustomBox(MouseEventArgs e)
        {
            if (!mouseDown)
            {
                return;
            }
            mouseDown = false;
            Point point = GetPoint(e);
            point = new Point(point.X - offset.X, point.Y - offset.Y);
            var start = new Point2D(mouseStart.X, mouseStart.Y);
            var end = new Point2D(point.X, point.Y);
            if (CustomDrag != null)
            {
                CustomDrag.OnMouseDrag(start, end, converter);
            }
            customBoxScale = scale;
            if (converter != null)
            {
                customBoxStart = converter.ConvertToImagePoint(start);
                customBoxEnd = converter.ConvertToImagePoint(end);
            }
        }

        //Starndard display
        private void StartDrag(MouseEventArgs e)
        {
            Keyboard.ClearFocus();
            // A press that arrives while a previous press is still marked down only clears that
            // state and hides the zoom rectangle. It does not start a new drag.
            if (mouseDown)
            {
                mouseDown = false;
                if (zoomBoxRectangle != null)
                {
                    zoomBoxRectangle.Visibility = Visibility.Hidden;
                }
                return;
            }
            // A second press within 300 ms zooms in by a factor of 2 around the point in image
            // coordinates, and no drag starts. lastClick is left as it was.
            if (DateTime.Now - lastClick < TimeSpan.FromMilliseconds(300))
            {
                Tools.PerformAction(zoomIn, e.GetPosition(imageElement), 2.0);
                return;
            }
            lastClick = DateTime.Now;

            mouseDown = true;

            Matrix matrix = imageElement.RenderTransform.Value;
            dragMouseStart = e.GetPosition(controlElement);
            //Use the image element render transform! This is behind the scenes value, probably stored in dependency properties
            //Not the offset or scale public values
            dragScreenStart = new Point(matrix.OffsetX, matrix.OffsetY);
        }

        /// <summary>
        /// The new offset is the start offset plus the mouse movement since the press. For example,
        /// with a start offset of (-40,10), a press at (100,100) and the mouse now at (130,90), the
        /// offset becomes (-10,0).
        /// </summary>
        private void UpdateDragLocation(MouseEventArgs e)
        {
            Point currentScreen = e.GetPosition(controlElement);
            double deltaX = currentScreen.X - dragMouseStart.X;
            double deltaY = currentScreen.Y - dragMouseStart.Y;

            Matrix matrix = imageElement.RenderTransform.Value;
            matrix.OffsetX = dragScreenStart.X + deltaX;
            matrix.OffsetY = dragScreenStart.Y + deltaY;
            // RenderTransform.Value returns a Matrix struct copy, so the edited matrix has to be
            // assigned back as a new transform to take effect.
            imageElement.RenderTransform = new MatrixTransform(matrix);
            Tools.PerformAction(assertResize);

        }

        private void EndDrag(MouseEventArgs e)
        {
            mouseDown = false;
        }

        public void SetZoomCtrl(IZoomLevelControl zoomLevelControl)
        {
            this.zoomLevelControl = zoomLevelControl;
        }

        public void SetZoomBoxRect(Rectangle rect)
        {
            zoomBoxRectangle = rect;
        }

        /// <summary>
        /// The image's width and height set the zoom box aspect ratio and the new scale. The zoom
        /// box steps do nothing while this is null.
        /// </summary>
        public void SetImage(IxsalinImage image)
        {
            postFilterImage = image;
        }

        //Zoom box
        private void StartZoomBox(MouseEventArgs e)
        {
            // In zoom box mode a quick second press zooms out by 2 instead.
            if (DateTime.Now - lastClick < TimeSpan.FromMilliseconds(300))
            {
                Tools.PerformAction(zoomOut, e.GetPosition(imageElement), 2.0);
                return;
            }
            lastClick = DateTime.Now;
            mouseDown = true;
            // The rectangle is drawn in control coordinates, while the image coordinates are kept
            // to place the zoomed view in EndZoomBox.
            mouseStart = e.GetPosition(controlElement);
            imageStart = e.GetPosition(imageElement);
            if (zoomBoxRectangle != null)
            {
                Canvas.SetLeft(zoomBoxRectangle,mouseStart.X);
                Canvas.SetTop(zoomBoxRectangle,mouseStart.Y);
                zoomBoxRectangle.Width =  1;
                zoomBoxRectangle.Height =  1;
                zoomBoxRectangle.Visibility = Visibility.Visible;
            }            
        }



        /// <summary>
        /// The axis with the larger share of the image's size drives the box, and the other side is
        /// derived from the image aspect ratio. For a 400 by 200 image with deltas of 100 and 30,
        /// xRatio is 0.25 and yRatio is 0.15, so deltaY becomes 100 * 200 / 400 = 50.
        /// </summary>
        private void UpdateZoomBox(MouseEventArgs e)
        {
            if (postFilterImage == null)
            {
                return;
            }
            Point currentMouse = e.GetPosition(controlElement);
            double deltaX = currentMouse.X - mouseStart.X;
            double deltaY = currentMouse.Y - mouseStart.Y;
            bool negativeX = Equation.GetAbs(ref deltaX);
            bool negativeY = Equation.GetAbs(ref deltaY);
            double imageWidth = postFilterImage.Info.Width;
            double imageHeight = postFilterImage.Info.Height;
            double xRatio = deltaX / imageWidth;
            double yRatio = deltaY / imageHeight;
            if (xRatio > yRatio)
            {
                deltaY = deltaX * imageHeight / imageWidth;
            }
            else
            {
                deltaX = deltaY * imageWidth / imageHeight;
            }

            if (negativeX)
            {
                Canvas.SetLeft(zoomBoxRectangle, mouseStart.X);
            }
            else
            {
                Canvas.SetLeft(zoomBoxRectangle, mouseStart.X - deltaX);
            }
            if (negativeY)
            {
                Canvas.SetTop(zoomBoxRectangle, mouseStart.Y);
            }
            else
            {
                Canvas.SetTop(zoomBoxRectangle, mouseStart.Y - deltaY);
            }
            
            zoomBoxRectangle.Width = deltaX;
            zoomBoxRectangle.Height = deltaY;
            // Red marks a box smaller than 10 on either side, which EndZoomBox will ignore. Green
            // marks one it will apply.
            if ((deltaX < 10) || (deltaY < 10))
            {
                zoomBoxRectangle.Stroke = Brushes.Red;
            }
            else
            {
                zoomBoxRectangle.Stroke = Brushes.Green;
            }
        }

        /// <summary>
        /// The new scale makes the box width fill the image width. With an image width of 400, a
        /// current scale of 1 and a box 100 wide, newScale is 4, and the offset becomes -4 times
        /// the press point in image coordinates. Only M11 and M22 are replaced.
        /// </summary>
        private void EndZoomBox(MouseEventArgs e)
        {
            if (postFilterImage == null)
            {
                return;
            }
            if (!mouseDown)
            {
                return;
            }
            // Any exception thrown while applying the zoom is discarded. mouseDown is cleared
            // first, so it ends false either way.
            try
            {
                mouseDown = false;
                zoomBoxRectangle.Visibility = Visibility.Hidden;
                Matrix matrix = imageElement.RenderTransform.Value;
                double scale = matrix.M11;
                double width = zoomBoxRectangle.Width;
                double height = zoomBoxRectangle.Height;
                // A box this small is dismissed after it has been hidden, and the view stays
                // unchanged.
                if ((width < 10) || (height < 10))
                {                    
                    return;
                }
                double left = Canvas.GetLeft(zoomBoxRectangle);
                double top = Canvas.GetTop(zoomBoxRectangle);
                double imageWidth = postFilterImage.Info.Width ;
                double newScale = imageWidth * scale / width;                               
                matrix.OffsetX = -(newScale * imageStart.X);
                matrix.OffsetY = -(newScale * imageStart.Y);
                matrix.M11 = newScale;
                matrix.M22 = newScale;
            

                imageElement.RenderTransform = new MatrixTransform(matrix);
                Tools.PerformAction(assertResize);
            }
            catch
            {
            }
        }


        public ImageControlMouseMode Mode { get; set; }

        public ImageControlRelativeMouseMode RelativeMode { get; set; }

        /// <summary>
        /// While either handler is null, the matching custom events are dropped.
        /// </summary>
        public IMouseClickAction CustomClick { get; set; }

        public IMouseDragAction CustomDrag { get; set; }
    }
}
