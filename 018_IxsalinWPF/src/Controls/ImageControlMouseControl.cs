/*
 * Turns mouse down, move and up events from an image view into one of several interactions chosen
 * by Mode. Drag mode pans the image by rewriting the offsets of its render transform. Zoom-box
 * mode draws a rubber band that keeps the image's aspect ratio and then rescales the transform.
 * The custom modes forward offset-adjusted points to CustomClick or CustomDrag. Set must supply
 * the elements and converter before events arrive, and UpdateOffset supplies the offset subtracted
 * in the custom modes. The mouseDown flag, mouseStart and lastClick are shared by every mode, so a
 * press in one mode can be ended by a release handler of another.
 */
using System;
using Ixsalin.Core;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Matrix = System.Windows.Media.Matrix;
using Ixsalin.Image;
using System.Windows.Shapes;

namespace Ixsalin.WPF.Controls
{
	internal class ImageControlMouseControl
	{
		private int count;
		private IImageCoordConverter converter;
		private UIElement imageElement;
		private UIElement controlElement;
		private IZoomLevelControl zoomLevelControl;

		/// <summary>
		/// Press position in controlElement coordinates. Moves are measured from it rather than
		/// accumulated step by step.
		/// </summary>
		private Point dragMouseStart;
		/// <summary>
		/// Render-transform offsets at the moment of the press; the drag adds the mouse delta to
		/// these.
		/// </summary>
		private Point dragScreenStart;
		/// <summary>
		/// Time of the last press that began a pan or a zoom box, used to detect a second press
		/// within 300 ms.
		/// </summary>
		private DateTime lastClick;

		/// <summary>
		/// Set between a press and its release in every mode that tracks a press.
		/// </summary>
		private bool mouseDown;

		/// <summary>
		/// Custom modes store the offset-adjusted GetPoint result here; zoom-box mode stores the
		/// raw controlElement position.
		/// </summary>
		private Point mouseStart;
		/// <summary>
		/// Press position in imageElement coordinates; EndZoomBox uses it to place the zoomed view.
		/// </summary>
		private Point imageStart;

		private Rectangle zoomBoxRectangle;

		private Point2D offset;
		private Point2D scale;

		/// <summary>
		/// Scale recorded when the custom box was last reported, together with its two corners in
		/// image coordinates. These let UpdateOffset redraw the selection after a zoom or pan.
		/// </summary>
		private Point2D customBoxScale;

		private Point2D customBoxStart;
		private Point2D customBoxEnd;

		private Action assertResize;

		private Action<Point, double> zoomIn;
		private Action<Point, double> zoomOut;

		/// <summary>
		/// Supplies the width and height for the zoom box's aspect ratio and zoom factor. Both
		/// zoom-box handlers do nothing while it is null.
		/// </summary>
		private IImage postFilterImage;


		public ImageControlMouseControl(Action assertResize, Action<Point, double> zoomIn, Action<Point, double> zoomOut)
		{
			this.zoomIn = zoomIn;
			this.zoomOut = zoomOut;
			this.assertResize = assertResize;
			this.Mode = ImageControlMouseMode.Drag;
			this.RelativeMode = ImageControlRelativeMouseMode.Image;
		}

		/// <summary>
		/// converter may be null; the custom box is then neither converted to image points nor
		/// re-projected.
		/// </summary>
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
		/// Stores the offset and scale for later events. It then converts the stored image-space
		/// corners of the custom box back to display points and reports them to CustomDrag, so a
		/// selection keeps its place on the image.
		/// </summary>
		public void UpdateOffset(Point2D offset, Point2D scale)
		{
			this.offset = offset;
			this.scale = scale;

			//custom pixel seclect
			if (customBoxScale.DistanceTo(scale) > double.MinValue)
			{
				if (converter != null)
				{
					Point2D one = converter.ConvertToDisplayPoint(customBoxStart);
					Point2D two = converter.ConvertToDisplayPoint(customBoxEnd);

					if (CustomDrag != null)
					{
						CustomDrag.OnMouseDrag(one, two, converter);
					}

					customBoxScale = scale;
				}
			}
		}

		#region generic handlers

		public void OnMouseDown(System.Windows.Input.MouseEventArgs e)
		{
			var p = GetPoint(e);

			// CustomClick has no move case below, and a Mode of None ignores every event.
			switch (this.Mode)
			{
				case ImageControlMouseMode.None:
					return;
				case ImageControlMouseMode.Drag:
					StartDrag(e);
					return;
				case ImageControlMouseMode.ZoomBox:
					StartZoomBox(e);
					return;
				case ImageControlMouseMode.CustomClick:
					StartCustomClick(e);
					return;
				case ImageControlMouseMode.CustomDrag:
					StartCustomBox(e);
					return;
			}
		}

		public void OnMouseMove(System.Windows.Input.MouseEventArgs e)
		{
			var p = GetPoint(e);

			switch (this.Mode)
			{
				case ImageControlMouseMode.None:
					return;
				case ImageControlMouseMode.Drag:
					UpdateDragLocation(e);
					return;
				case ImageControlMouseMode.ZoomBox:
					UpdateZoomBox(e);
					return;
				case ImageControlMouseMode.CustomDrag:
					UpdateCustomBox(e);
					return;
			}
		}

		public void OnMouseUp(System.Windows.Input.MouseEventArgs e)
		{
			var p = GetPoint(e);

			switch (this.Mode)
			{
				case ImageControlMouseMode.None:
					return;
				case ImageControlMouseMode.Drag:
					EndDrag(e);
					return;
				case ImageControlMouseMode.ZoomBox:
					EndZoomBox(e);
					return;
				case ImageControlMouseMode.CustomClick:
					EndCustomClick(e);
					return;
				case ImageControlMouseMode.CustomDrag:
					EndCustomBox(e);
					return;
			}
		}

		#endregion

		/// <summary>
		/// Returns the position relative to the image or the background element, according to
		/// RelativeMode. Any other RelativeMode value yields (0,0).
		/// </summary>
		private Point GetPoint(System.Windows.Input.MouseEventArgs e)
		{
			Point p = new Point();
			switch (this.RelativeMode)
			{
				case ImageControlRelativeMouseMode.Image:
					p = e.GetPosition(imageElement);
					break;
				case ImageControlRelativeMouseMode.Background:
					p = e.GetPosition(controlElement);
					break;
			}
			return p;
		}

		#region custompoint handler

		private void StartCustomClick(System.Windows.Input.MouseEventArgs e)
		{
			this.mouseDown = true;
			var p1 = GetPoint(e);
			// Shifts the point by the current offset; for example, (150,80) with offset (50,20)
			// becomes (100,60).
			p1 = new Point(p1.X - offset.X, p1.Y - offset.Y);
			mouseStart = p1;
		}

		/// <summary>
		/// Reports the release point, not the press point, and only while mouseDown is set.
		/// </summary>
		private void EndCustomClick(System.Windows.Input.MouseEventArgs e)
		{
			if (!this.mouseDown)
			{
				return;
			}
			this.mouseDown = false;

			var p1 = GetPoint(e);
			p1 = new Point(p1.X - offset.X, p1.Y - offset.Y);

			if (CustomClick != null)
			{
				CustomClick.OnMouseClick(new Point2D(p1.X, p1.Y), converter);
			}
		}

		#endregion

		#region custombox handler

		private void StartCustomBox(System.Windows.Input.MouseEventArgs e)
		{
			this.mouseDown = true;
			var p1 = GetPoint(e);
			p1 = new Point(p1.X - offset.X, p1.Y - offset.Y);
			mouseStart = p1;

		}

		/// <summary>
		/// Each move is reported as a drag from the press point to the current point, so the
		/// receiver can redraw the box as it grows.
		/// </summary>
		private void UpdateCustomBox(System.Windows.Input.MouseEventArgs e)
		{
			if (!this.mouseDown)
			{
				return;
			}

			var p = GetPoint(e);
			p = new Point(p.X - offset.X, p.Y - offset.Y);

			if (CustomDrag != null)
			{
				CustomDrag.OnMouseDrag(new Point2D(mouseStart.X, mouseStart.Y), new Point2D(p.X, p.Y), converter);
			}
		}

		private void EndCustomBox(System.Windows.Input.MouseEventArgs e)
		{
			if (!this.mouseDown)
			{
				return;
			}
			this.mouseDown = false;

			var p = GetPoint(e);
			p = new Point(p.X - offset.X, p.Y - offset.Y);

			Point2D one = new Point2D(mouseStart.X, mouseStart.Y);
			Point2D two = new Point2D(p.X, p.Y);


			if (CustomDrag != null)
			{
				CustomDrag.OnMouseDrag(one, two, converter);
			}

			// After the final report, the scale and both corners are kept in image coordinates for
			// UpdateOffset to re-project.
			this.customBoxScale = scale;
			if (converter != null)
			{
				this.customBoxStart = converter.ConvertToImagePoint(one);
				this.customBoxEnd = converter.ConvertToImagePoint(two);
			}
		}

		/// <summary>
		/// You will need to use this if an image crops during pre-processing
		/// </summary>
		public void SetCustomBoxFromImagePoints(Point2D start, Point2D end)
		{
			// Both points are taken as image coordinates, like those EndCustomBox stores. Nothing
			// is reported until UpdateOffset next runs with a converter.
			this.customBoxStart = start;
			this.customBoxEnd = end;
		}

		#endregion

		private void StartDrag(System.Windows.Input.MouseEventArgs e)
		{
			// Takes keyboard focus away from whichever element held it before a pan starts.
			System.Windows.Input.Keyboard.ClearFocus();

			// A press while mouseDown is still set cancels the pending action instead of starting
			// one. It clears the flag, hides the zoom box and returns.
			if (mouseDown)
			{
				mouseDown = false;

				if (this.zoomBoxRectangle != null)
				{
					this.zoomBoxRectangle.Visibility = System.Windows.Visibility.Hidden;
				}
				return;
			}

			//double click to zoom
			if ((DateTime.Now - lastClick) < TimeSpan.FromMilliseconds(300))
			{
				//do zoom here - but using the callback
				Point p = e.GetPosition(imageElement);
				Tools.PerformAction(zoomIn, p, 2);
				return;
			}

			lastClick = DateTime.Now;

			mouseDown = true;
			Matrix m = imageElement.RenderTransform.Value;

			this.dragMouseStart = e.GetPosition(controlElement);

			// Only the translation is captured; the scale terms stay whatever the current
			// transform holds.
			dragScreenStart = new Point(m.OffsetX, m.OffsetY);
		}


		/// <summary>
		/// Moves are applied only while a press started here is held, so the image follows the
		/// mouse during a drag.
		/// </summary>
		private void UpdateDragLocation(System.Windows.Input.MouseEventArgs e)
		{
			if (!this.mouseDown)
			{
				return;
			}

			Point p = e.GetPosition(controlElement);

			// Example: a press at (100,100) with offsets (-40,10), then a move to (130,90), gives
			// dx = 30 and dy = -10. The new offsets are (-10,0).
			double dx = (p.X - this.dragMouseStart.X);
			double dy = (p.Y - this.dragMouseStart.Y);

			Matrix m = imageElement.RenderTransform.Value;

			m.OffsetX = dragScreenStart.X + dx;
			m.OffsetY = dragScreenStart.Y + dy;

			imageElement.RenderTransform = new MatrixTransform(m);

			Tools.PerformAction(assertResize);

		}


		private void EndDrag(System.Windows.Input.MouseEventArgs e)
		{
			this.mouseDown = false;
		}

		public void SetZoomCtrl(IZoomLevelControl zoomLevelControl)
		{
			this.zoomLevelControl = zoomLevelControl;
		}

		public void SetZoomBoxRect(Rectangle rect)
		{
			this.zoomBoxRectangle = rect;
		}

		public void SetImage(IImage image)
		{
			this.postFilterImage = image;
		}

		/// <summary>
		/// In zoom-box mode a quick second press zooms out by 2 instead. Otherwise a 1x1 box is
		/// shown at the press point.
		/// </summary>
		private void StartZoomBox(System.Windows.Input.MouseEventArgs e)
		{
			if ((DateTime.Now - lastClick) < TimeSpan.FromMilliseconds(300))
			{
				//do zoom here - but using the callback
				Point p = e.GetPosition(imageElement);
				Tools.PerformAction(zoomOut, p, 2);
				return;
			}

			lastClick = DateTime.Now;

			this.mouseDown = true;
			this.mouseStart = e.GetPosition(controlElement);
			this.imageStart = e.GetPosition(this.imageElement);

			if (this.zoomBoxRectangle != null)
			{
				Canvas.SetLeft(zoomBoxRectangle, mouseStart.X);
				Canvas.SetTop(zoomBoxRectangle, mouseStart.Y);
				zoomBoxRectangle.Width = 1;
				zoomBoxRectangle.Height = 1;
				this.zoomBoxRectangle.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// Resizes the box from the press point while keeping the image's aspect ratio: the side
		/// with the larger ratio to the image wins and the other is derived. Example: for a 400x200
		/// image, dx = 100 and dy = 20 give ratios 0.25 and 0.1, so dy becomes 50.
		/// </summary>
		private void UpdateZoomBox(System.Windows.Input.MouseEventArgs e)
		{
			if (this.postFilterImage == null)
			{
				return;
			}
			Point p = e.GetPosition(controlElement);

			double dx = (p.X - mouseStart.X);
			double dy = (p.Y - mouseStart.Y);

			//adjust to images ratio
			bool xisneg = Equation.GetAbs(ref dx);
			bool yisneg = Equation.GetAbs(ref dy);

			double width = this.postFilterImage.Details.Width;
			double height = this.postFilterImage.Details.Height;

			double widthratio = dx / width;
			double heightratio = dy / height;

			if (widthratio > heightratio)
			{
				dy = (dx * height) / width;
			}
			else
			{
				dx = (dy * width) / height;
			}


			// xisneg and yisneg pick the side of the press point the box extends to. When set, the
			// box's left or top stays at the press point; otherwise it is moved back by dx or dy.
			if (xisneg)
			{
				Canvas.SetLeft(zoomBoxRectangle, mouseStart.X);
			}
			else
			{
				Canvas.SetLeft(zoomBoxRectangle, mouseStart.X - dx);
			}
			if (yisneg)
			{
				Canvas.SetTop(zoomBoxRectangle, mouseStart.Y);
			}
			else
			{
				Canvas.SetTop(zoomBoxRectangle, mouseStart.Y - dy);
			}

			zoomBoxRectangle.Width = dx;
			zoomBoxRectangle.Height = dy;

			// Red marks a box that EndZoomBox will ignore, because a side is under 10; green marks
			// one that will zoom.
			if (dx < 10 || dy < 10)
			{
				zoomBoxRectangle.Stroke = System.Windows.Media.Brushes.Red;
			}
			else
			{
				zoomBoxRectangle.Stroke = System.Windows.Media.Brushes.Green;
			}
		}

		private void EndZoomBox(System.Windows.Input.MouseEventArgs e)
		{
			if (this.postFilterImage == null)
			{
				return;
			}

			if (!this.mouseDown)
			{
				return;
			}
			this.mouseDown = false;
			this.zoomBoxRectangle.Visibility = System.Windows.Visibility.Hidden;

			Matrix m = imageElement.RenderTransform.Value;

			double m11 = m.M11;
			double width = zoomBoxRectangle.Width;
			double height = zoomBoxRectangle.Height;

			// Boxes under 10 on either side only hide the rectangle and leave the transform
			// unchanged.
			if (width < 10 || height < 10)
			{
				return;
			}

			double left = Canvas.GetLeft(zoomBoxRectangle);
			double top = Canvas.GetTop(zoomBoxRectangle);

			//ok the current 'zoom factor = m11'
			//off how big the image is in relation to the boxwidth
			//its not precise but close enough
			double zoomfactor = this.postFilterImage.Details.Width * m11 / width;

			// Scales the press point by the factor and negates it, moving that point of the image
			// to the origin. With factor 5 and imageStart (40,30), the offsets are (-200,-150).
			m.OffsetX = -(zoomfactor * this.imageStart.X);
			m.OffsetY = -(zoomfactor * this.imageStart.Y);

			// Only the scale and offset terms change; any other terms carry over from the current
			// transform.
			m.M11 = zoomfactor;
			m.M22 = zoomfactor;


			imageElement.RenderTransform = new System.Windows.Media.MatrixTransform(m);

			Tools.PerformAction(assertResize);
		}

		public ImageControlMouseMode Mode
		{
			get;
			set;
		}

		public ImageControlRelativeMouseMode RelativeMode
		{
			get;
			set;
		}

		public IMouseClickAction CustomClick
		{
			get;
			set;
		}

		public IMouseDragAction CustomDrag
		{
			get;
			set;
		}
	}
}
