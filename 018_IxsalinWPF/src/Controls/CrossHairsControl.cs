/*
 * Draws red crosshairs on a supplied canvas: a vertical and a horizontal line through the canvas
 * centre and a circle of radius 20 around it. The three shapes are created once in the
 * constructor. Setting DrawCrosshairs adds them to the canvas's children or removes them. The
 * canvas's SizeChanged event re-centres them, but only while they are shown.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;

namespace Ixsalin.WPF.Controls
{
	internal class CrossHairsControl
	{
		private Canvas canvas;

		/// <summary>
		/// Backing state for DrawCrosshairs. It also records whether l1, l2 and circle are
		/// currently children of the canvas.
		/// </summary>
		private bool hasCrosshairs;
		private Line l1;
		private Line l2;
		private Ellipse circle;

		public CrossHairsControl(Canvas canvas)
		{
			this.canvas = canvas;
			this.canvas.SizeChanged += OnSizeChanged;

			l1 = new Line();
			l1.Stroke = System.Windows.Media.Brushes.Red;
			l1.StrokeThickness = 1;

			l2 = new Line();
			l2.Stroke = System.Windows.Media.Brushes.Red;
			l2.StrokeThickness = 1;

			circle = new Ellipse();
			circle.Stroke = System.Windows.Media.Brushes.Red;
			circle.StrokeThickness = 1;
			circle.SnapsToDevicePixels = false;

			// hasCrosshairs already starts false, so SetHasCrossHairs returns at once and the
			// shapes start off the canvas.
			DrawCrosshairs = false;
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.AssertDrawing();
		}

		/// <summary>
		/// Puts l1 down the full height at x = cx and l2 across the full width at y = cy, then
		/// places a 40-by-40 circle centred on (cx, cy). Example: a 400x300 canvas gives cx = 200
		/// and cy = 150, so the circle's left is 180 and its top is 130.
		/// </summary>
		private void AssertDrawing()
		{
			if (!hasCrosshairs)
			{
				return;
			}
			double cx = 0.5 * this.canvas.ActualWidth;
			double cy = 0.5 * this.canvas.ActualHeight;

			l1.X1 = cx;
			l1.X2 = cx;
			l1.Y1 = 0;
			l1.Y2 = canvas.ActualHeight;

			l2.X1 = 0;
			l2.X2 = canvas.ActualWidth;
			l2.Y1 = cy;
			l2.Y2 = cy;

			double r = 20;
			Canvas.SetLeft(circle, cx - r);
			Canvas.SetTop(circle, cy - r);

			circle.Width = 2 * r;
			circle.Height = 2 * r;
		}

		private void SetHasCrossHairs(bool value)
		{
			// Setting the same value twice returns here, so the same shapes are never added to
			// Children a second time.
			if (this.hasCrosshairs == value)
			{
				return;
			}
			this.hasCrosshairs = value;
			if (this.hasCrosshairs)
			{
				canvas.Children.Add(this.l1);
				canvas.Children.Add(this.l2);
				canvas.Children.Add(this.circle);
				// Resize events are ignored while hidden, so the stored coordinates may be stale
				// and are recomputed right after adding.
				this.AssertDrawing();
			}
			else
			{
				canvas.Children.Remove(this.l1);
				canvas.Children.Remove(this.l2);
				canvas.Children.Remove(this.circle);
			}
		}

		public bool DrawCrosshairs
		{
			get { return this.hasCrosshairs; }
			set { this.SetHasCrossHairs(value); }
		}
	}
}
