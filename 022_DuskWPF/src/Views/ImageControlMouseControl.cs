/*
 * Turns mouse down, move and up events on an image view into panning, zoom-box zooming,
 * double-press zooms, custom click and box callbacks, and drawing or moving subframe rectangles.
 * Each public event method switches on Mode to that mode's Start, Update or End handler. A single
 * mouseDown flag carries the pressed state between these handlers for every mode. The constructor
 * takes the resize, zoom and rectangle-placing callbacks, while Set, SetZoomBoxRect, SetImage and
 * SetSubframeDrag supply the elements, converter and shapes the handlers read. UpdateOffset feeds
 * in the view's offset, which custom points are shifted by, and its scale.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dusk.WPF.Views
{
    internal class ImageControlMouseControl
    {
        public ImageControlMouseMode Mode { get; set; }
        public ImageControlRelativeMouseMode RelativeMode { get; set; }
        public IMouseClickAction CustomClick { get; set; }
        public IMouseDragAction CustomDrag { get; set; }

        private Point subFrameStart;
        private Rectangle subFrameRect;
        private System.Windows.Controls.Canvas subFrameCanvas;
        private Rectangle subframeDrag;
        private Point subframeDragMouseStart;
        private Point subframeXYDrag;
        private Point dXY;
        private int count;
        private IImageCoordConverter converter;
        private UIElement imageElement;
        private UIElement controlElement;
        private IZoomLevelControl zoomLevelControl;
        private Point dragMouseStart;
        private Point dragScreenStart;
        /// <summary>
        /// Time of the last press that began a pan or zoom box; a press within 300 ms of it counts
        /// as a double press.
        /// </summary>
        private DateTime lastClick;
        private bool mouseDown;
        private Point mouseStart;
        private Point imageStart;
        private Rectangle zoomBoxRectangle;
        /// <summary>
        /// Subtracted from every custom click and box point.
        /// </summary>
        private Point2D offset;
        private Point2D scale;
        private Point2D customBoxScale;
        /// <summary>
        /// Corners of the last finished custom box in image coordinates, kept so UpdateOffset can
        /// re-project them.
        /// </summary>
        private Point2D customBoxStart;
        private Point2D customBoxEnd;
        private Action assertResize;
        private Action<Point, double> zoomIn;
        private Action<Point, double> zoomOut;
        /// <summary>
        /// Called with a top-left position and a rectangle to place; used when creating and moving
        /// subframes.
        /// </summary>
        private Action<Point, Rectangle> drawRect;
        private IImage postFilterImage;
        private CrossHairsControl crosshair;

        /// <summary>
        /// Starts in pan mode with positions taken relative to the image element.
        /// </summary>
        public ImageControlMouseControl(Action assertResize, Action<Point, double> zoomIn, Action<Point, double> zoomOut , Action<Point, Rectangle> drawRect)
        {
            this.zoomIn = zoomIn;
            this.zoomOut = zoomOut;
            this.assertResize = assertResize;
            Mode = ImageControlMouseMode.DragImage;
            RelativeMode = ImageControlRelativeMouseMode.Image;
            this.drawRect = drawRect;
        }

        /// <summary>
        /// Most handlers use these elements without null checks, so this must run before mouse
        /// events arrive; the crosshair gets the new transform on every pan.
        /// </summary>
        public void Set(UIElement imageElement, UIElement controlElement, IImageCoordConverter converter, System.Windows.Controls.Canvas subFrameCanvas,
            CrossHairsControl crosshair)
        {
            this.converter = converter;
            this.imageElement = imageElement;
            this.controlElement = controlElement;
            this.subFrameCanvas = subFrameCanvas;
           
            this.crosshair = crosshair;
        }

        public void Refresh()
        {
          
        }

        /// <summary>
        /// When the check passes and a converter is set, the last finished custom box is converted
        /// from image to display points and replayed through CustomDrag so its overlay follows the
        /// new view, and the current scale is recorded.
        /// </summary>
        public void UpdateOffset(Point2D offset, Point2D scale)
        {
            this.offset = offset;
            this.scale = scale;
            if (customBoxScale.DistanceTo(scale) > Double.MinValue && (converter != null))
            {
                var a = converter.ConvertToDisplayPoint(customBoxStart);
                var b = converter.ConvertToDisplayPoint(customBoxEnd);
                if (CustomDrag != null)
                {
                    CustomDrag.OnMouseDrag(a, b, converter);
                }
                customBoxScale = scale;
            }
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            var pt = GetPoint(e);
            switch (Mode)
            {
                case ImageControlMouseMode.None:
                    break;

                case ImageControlMouseMode.DragImage:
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

                case ImageControlMouseMode.SubFrameCreate:
                    StartSubFrame(e);
                    break;
                    
                case ImageControlMouseMode.SubFrameMove:
                    StartSubFrameDrag(e);
                    break;
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            var pt = GetPoint(e);
            switch (Mode)
            {
                case ImageControlMouseMode.None:
                    break;

                case ImageControlMouseMode.DragImage:
                    UpdateDragLocation(e);
                    break;

                case ImageControlMouseMode.ZoomBox:
                    UpdateZoomBox(e);
                    break;
                    
                case ImageControlMouseMode.CustomBox:
                    UpdateCustomBox(e);
                    break;

                case ImageControlMouseMode.SubFrameCreate:
                    UpdateSubFrame(e);
                    break;
                    
                case ImageControlMouseMode.SubFrameMove:
                    UpdateSubFrameDrag(e);
                    break;
                    
                case ImageControlMouseMode.CustomClick:
                    break;
            }
        }



        public void OnMouseUp(MouseEventArgs e)
        {
            var pt = GetPoint(e);
            switch (Mode)
            {
                case ImageControlMouseMode.None:
                    break;

                case ImageControlMouseMode.DragImage:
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
                    
                case ImageControlMouseMode.SubFrameCreate:
                    EndSubFrame(e);
                    break;

                case ImageControlMouseMode.SubFrameMove:
                    EndSubFrameDrag(e);
                    break;
            }
        }

        /// <summary>
        /// Measures relative to the image or the viewport element according to RelativeMode; any
        /// other value yields (0, 0).
        /// </summary>
        private Point GetPoint(MouseEventArgs e)
        {
            var pt = new Point();
            switch (RelativeMode)
            {
                case ImageControlRelativeMouseMode.Image:
                    pt = e.GetPosition(imageElement);
                    break;

                case ImageControlRelativeMouseMode.ControlViewport:
                    pt = e.GetPosition(controlElement);
                    break;
            }
            return pt;
        }

        //subframes
        private void StartSubFrame(MouseEventArgs e)
        {
            // Starts a zero-size orange outline at the press point in subFrameCanvas coordinates
            // and hands it to drawRect.
            mouseDown = true;
            subFrameStart = e.GetPosition(subFrameCanvas);
            subFrameRect = new Rectangle();
            subFrameRect.Stroke = Brushes.Orange;
            subFrameRect.StrokeThickness =2;
            subFrameRect.Width = 0;
            subFrameRect.Height = 0;
            System.Windows.Controls.Canvas.SetLeft(subFrameRect, subFrameStart.X);
            System.Windows.Controls.Canvas.SetTop(subFrameRect, subFrameStart.Y);
            drawRect(subFrameStart, subFrameRect);
        }

        private void UpdateSubFrame(MouseEventArgs e)
        {
            if (!mouseDown || subFrameRect == null)
                return;
            var point = e.GetPosition(subFrameCanvas);
            point = new Point(point.X, point.Y);

            // Normalises the drag into a top-left corner and positive size: from start (50, 40) to
            // (30, 70), diffX -20 becomes width 20 with left 30, and diffY 30 keeps top 40, giving
            // a 20 by 30 box at (30, 40).
            var diffX = point.X - subFrameStart.X;
            var diffY = point.Y - subFrameStart.Y;
            Point xy = subFrameStart;
            if (diffX < 0)
            {
                diffX = -1*diffX;
                xy.X = point.X;
            }
            if (diffY < 0)
            {
                diffY =-1* diffY;
                xy.Y = point.Y;
            }
            subFrameRect.Height = diffY;
            subFrameRect.Width = diffX;
            // Only the corner is clamped to the canvas origin; width and height stay as computed.
            if (xy.X < 0)
                xy.X = 0;
            if (xy.Y < 0)
                xy.Y = 0;
            drawRect(xy, subFrameRect);
        }

        private void EndSubFrame(MouseEventArgs e)
        {
            mouseDown = false;
        }


        // subframe dragging
        public void SetSubframeDrag(Point pt, Rectangle rect)
        {
            // Sets the rectangle that SubFrameMove drags and its position before the drag.
            subframeDrag = rect;
            subframeXYDrag = pt;
        }

        private void StartSubFrameDrag(MouseEventArgs e)
        {

            mouseDown = true;
            subframeDragMouseStart = e.GetPosition(subFrameCanvas);
            dXY = new Point(subframeDragMouseStart.X-subframeXYDrag.X, subframeDragMouseStart.Y-subframeXYDrag.Y);
        }

        private void UpdateSubFrameDrag(MouseEventArgs e)
        {
            if (!mouseDown)
                return;
            var point = e.GetPosition(subFrameCanvas);
            // The rectangle follows the mouse delta from its stored position: stored (100, 80),
            // press at (120, 90) and pointer at (130, 85) place it at (110, 75). The stored
            // position changes neither here nor on release, so a later drag starts from it again
            // unless SetSubframeDrag is called.
            var diffX = point.X - subframeDragMouseStart.X;
            var diffY = point.Y - subframeDragMouseStart.Y;

            drawRect(new Point(subframeXYDrag.X + diffX, subframeXYDrag.Y + diffY), subframeDrag);

        }

        private void EndSubFrameDrag(MouseEventArgs e)
        {
            mouseDown = false;
        }

        private void StartCustomClick(MouseEventArgs e)
        {
            mouseDown = true;
            var pt = GetPoint(e);
            // With offset (50, 10), a press at (150, 90) is recorded as (100, 80).
            pt = new Point(pt.X-offset.X, pt.Y-offset.Y);
            mouseStart = pt;
            
        }

        /// <summary>
        /// Reports the release point as the click, and only after a press in this mode.
        /// </summary>
        private void EndCustomClick(MouseEventArgs e)
        {
            if (!mouseDown)
                return;
            mouseDown = false;
            var pt = GetPoint(e);
            pt = new Point(pt.X - offset.X, pt.Y - offset.Y);
            if (CustomClick != null)
            {
                CustomClick.OnMouseClick(new Point2D(pt.X, pt.Y), converter);
            }
        }

        private void StartCustomBox(MouseEventArgs e)
        {
            mouseDown = true;
            var pt = GetPoint(e);
            pt = new Point(pt.X - offset.X, pt.Y - offset.Y);
            mouseStart = pt;
        }

        /// <summary>
        /// On each move while pressed, reports the box from the press point to the pointer.
        /// </summary>
        private void UpdateCustomBox(MouseEventArgs e)
        {
            if (!mouseDown)
                return;
            var pt = GetPoint(e);
            pt = new Point(pt.X - offset.X, pt.Y - offset.Y);
            if (CustomDrag != null)
            {
                CustomDrag.OnMouseDrag(new Point2D(mouseStart.X, mouseStart.Y), new Point2D(pt.X, pt.Y), converter);
            }
        }

        private void EndCustomBox(MouseEventArgs e)
        {
            if (!mouseDown)
                return;
            mouseDown = false;
            var pt = GetPoint(e);
            pt = new Point(pt.X - offset.X, pt.Y - offset.Y);
            var startPt = new Point2D(mouseStart.X, mouseStart.Y);
            var endPt = new Point2D(pt.X, pt.Y);
            if (CustomDrag != null)
            {
                CustomDrag.OnMouseDrag(startPt, endPt, converter);
            }
            // Stores the scale and both corners in image coordinates for UpdateOffset.
            customBoxScale = scale;
            if (converter != null)
            {
                customBoxStart = converter.ConvertToImagePoint(startPt);
                customBoxEnd = converter.ConvertToImagePoint(endPt);
            }
        }

        private void StartDrag(MouseEventArgs e)
        {
            // A press that arrives while mouseDown is still set only resets the state and hides
            // the zoom box.
            System.Windows.Input.Keyboard.ClearFocus();
            if (mouseDown)
            {
                mouseDown = false;
                if (zoomBoxRectangle != null)
                {
                    zoomBoxRectangle.Visibility = Visibility.Hidden;
                }
                return;
            }

            // A press within 300 ms zooms in by 2 at the image-relative point instead of panning;
            // lastClick is left unchanged, so further quick presses still count from the earlier
            // one.
            if (DateTime.Now - lastClick < TimeSpan.FromMilliseconds(300))
            {
                Tools.PerformAction(zoomIn, e.GetPosition(imageElement), 2);
                return;
            }
            lastClick = DateTime.Now;

            mouseDown = true;

            // Moves are applied as deltas to this press position and the image's current
            // translation.
            var m = imageElement.RenderTransform.Value;
            dragMouseStart = e.GetPosition(controlElement);
            dragScreenStart = new Point(m.OffsetX, m.OffsetY);
        }

        private void UpdateDragLocation(MouseEventArgs e)
        {
            if (!mouseDown)
                return;
            var pt = e.GetPosition(controlElement);
            // New translation is the start translation plus the mouse delta, with scale entries
            // kept from the current matrix: start (-40, 10) and a move of (25, -5) give (-15, 5).
            var diffX = pt.X - dragMouseStart.X;
            var diffY = pt.Y - dragMouseStart.Y;
            var m = imageElement.RenderTransform.Value;
            m.OffsetX = dragScreenStart.X + diffX;
            m.OffsetY = dragScreenStart.Y + diffY;

            var mt = new MatrixTransform(m);

            imageElement.RenderTransform = mt;
            
            // The crosshair gets the same transform so in Image mode it moves with the image.
            crosshair.SetTransform(mt);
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
        /// Its width and height set the zoom box's aspect ratio and the zoom factor; while it is
        /// null the zoom box handlers return early.
        /// </summary>
        public void SetImage(IImage image)
        {
            postFilterImage = image;
        }

        private void StartZoomBox(MouseEventArgs e)
        {
            // A press within 300 ms zooms out by 2 at the image-relative point.
            if (DateTime.Now - lastClick < TimeSpan.FromMilliseconds(300))
            {
                Tools.PerformAction(zoomOut, e.GetPosition(imageElement), 2);
                return;
            }
            lastClick = DateTime.Now;

            mouseDown = true;
            // EndZoomBox maps the box back to image coordinates from these two positions.
            mouseStart = e.GetPosition(controlElement);
            imageStart = e.GetPosition(imageElement);
            if (zoomBoxRectangle != null)
            {
                System.Windows.Controls.Canvas.SetLeft(zoomBoxRectangle, mouseStart.X);
                System.Windows.Controls.Canvas.SetTop(zoomBoxRectangle, mouseStart.Y);
                zoomBoxRectangle.Width = 1;
                zoomBoxRectangle.Height = 1;
                zoomBoxRectangle.Visibility = Visibility.Visible;
            }


        }
        private void UpdateZoomBox(MouseEventArgs e)
        {
            if (postFilterImage == null)
                return;
            var pt = e.GetPosition(controlElement);
            var diffX = pt.X - mouseStart.X;
            var diffY = pt.Y - mouseStart.Y;

            // The flags from GetAbs decide on which side of the press point the box grows; the
            // diffs are then used as sizes.
            bool xisneg = Equation.GetAbs(ref diffX);
            bool yisneg = Equation.GetAbs(ref diffY);

            var x = postFilterImage.Details.Width;
            var y = postFilterImage.Details.Height;

            // The side larger relative to the image wins and the other follows the image's aspect:
            // for a 400 by 200 image and a drag of 100 by 20 the ratios are 0.25 and 0.1, so the
            // height becomes 100 * 200 / 400 = 50.
            var ratiox = diffX / x;
            var ratioy = diffY / y;
            if (ratiox > ratioy)
            {
                diffY = (diffX * y) / x;
            }
            else
            {
                diffX = (diffY * x) / y;
            }
            if (!xisneg)
            {
                System.Windows.Controls.Canvas.SetLeft(zoomBoxRectangle, mouseStart.X);
            }
            else
            {
                System.Windows.Controls.Canvas.SetLeft(zoomBoxRectangle, mouseStart.X - diffX);
            }
            if (!yisneg)
            {
                System.Windows.Controls.Canvas.SetTop(zoomBoxRectangle, mouseStart.Y);
            }
            else
            {
                System.Windows.Controls.Canvas.SetTop(zoomBoxRectangle, mouseStart.Y - diffY);
            }
            zoomBoxRectangle.Width = diffX;
            zoomBoxRectangle.Height = diffY;
            // Red marks a box under 10 units on a side, which EndZoomBox ignores.
            if (diffX < 10 || diffY < 10)
            {
                zoomBoxRectangle.Stroke = Brushes.Red;
            }
            else
            {
                zoomBoxRectangle.Stroke = Brushes.Green;
            }

        }

        private void EndZoomBox(MouseEventArgs e)
        {
            if (postFilterImage == null)
                return;
            if (!mouseDown)
            {
                return;
            }
            mouseDown = false;
            zoomBoxRectangle.Visibility = Visibility.Hidden;
            
            
            var mt = imageElement.RenderTransform.Value;
            // M11 of the current matrix is taken as the current zoom.
            var zoom = mt.M11;
            var width = zoomBoxRectangle.Width;
            var height = zoomBoxRectangle.Height;
            // A box this small only hides the rectangle and leaves the view unchanged.
            if (width < 10 || height < 10)
                return;
            var left = System.Windows.Controls.Canvas.GetLeft(zoomBoxRectangle);
            var top = System.Windows.Controls.Canvas.GetTop(zoomBoxRectangle);
            var nx = postFilterImage.Details.Width;
            // The box spans width / zoom image pixels, and zoomFac makes them span nx units. The
            // box's left edge in image coordinates is imageStart plus its distance from the press
            // divided by zoom, and the offset moves that point to 0. Example: nx 1000, zoom 1,
            // width 250 gives zoomFac 4, and with imageStart.X 300 and left 50 units left of the
            // press, OffsetX is -1000.
            var zoomFac = (nx*zoom)/width;
            mt.OffsetX = -(zoomFac*(imageStart.X + (left - mouseStart.X)/zoom));
            mt.OffsetY = -(zoomFac*(imageStart.Y + (top - mouseStart.Y)/zoom));
            mt.M11 = zoomFac;
            mt.M22 = zoomFac;

            imageElement.RenderTransform = new MatrixTransform(mt);
            Tools.PerformAction(assertResize);


        }

    }
}
