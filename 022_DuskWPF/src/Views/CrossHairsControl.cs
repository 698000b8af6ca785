/*
 * Draws a red crosshair of two lines and a circle centred on a canvas, in one of three modes.
 * Setting CrosshairMode adds the shapes to the canvas's children or removes them. AssertDrawing
 * recomputes their geometry and runs again after every canvas size change and every SetTransform.
 * In Image mode the stored Transform is applied to the whole canvas so the marks move with the
 * image, while Screen mode clears that transform.
 */
using System.Collections.Generic;
using Ixsalin.Image;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dusk.WPF.Views
{
    internal class CrossHairsControl
    {
        private Canvas canvas;
        private Image img;
        private CrosshairMode crosshairMode;
        private Line l1;
        private Line l2;
        private Ellipse circle;
        /// <summary>
        /// Half the circle's width; with 20 the circle is 40 units across.
        /// </summary>
        private double circleRadius = 20;

        public CrossHairsControl(Canvas canvas, Image img)
        {
            this.canvas = canvas;
            this.canvas.SizeChanged += OnSizeChanged;
            this.img = img;
            l1 = new Line();
            l1.Stroke = Brushes.Red;
            l1.StrokeThickness = 1;
            l2 = new Line();
            l2.Stroke = Brushes.Red;
            l2.StrokeThickness = 1;
            circle = new Ellipse();
            circle.Stroke = Brushes.Red;
            circle.StrokeThickness = 1;
            circle.SnapsToDevicePixels = false;
            CrosshairMode = CrosshairMode.None; 
            UIElements = new List<UIElement>() { l1, l2, circle };
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssertDrawing();
        }

        /// <summary>
        /// Recomputes the shape geometry from the canvas's ActualWidth and ActualHeight and does
        /// nothing in None mode. For a 200 by 100 canvas the centre is (100, 50), so l1 is the
        /// vertical line at x 100, l2 is the horizontal line at y 50, and the circle is placed at
        /// (80, 30) with size 40 by 40.
        /// </summary>
        public void AssertDrawing()
        {
            if (CrosshairMode == CrosshairMode.None) return;
            var xCenter = 0.5 * canvas.ActualWidth;
            var yCenter = 0.5 * canvas.ActualHeight;
            l1.X1 = xCenter;
            l1.X2 = xCenter;
            l2.Y1 = yCenter;
            l2.Y2 = yCenter;
            Canvas.SetLeft(circle, xCenter - circleRadius);
            Canvas.SetTop(circle, yCenter - circleRadius);
            circle.Width = 2 * circleRadius;
            circle.Height = 2 * circleRadius;

            // Screen mode runs the lines exactly edge to edge and removes any transform from the
            // canvas.
            if (crosshairMode == CrosshairMode.Screen)
            {
                l1.Y1 = 0;
                l1.Y2 = canvas.ActualHeight;
                l2.X1 = 0;
                l2.X2 = canvas.ActualWidth;
                canvas.RenderTransform = null;
            }
            else if (crosshairMode == CrosshairMode.Image)
            {
                // Image mode extends the lines twice the canvas size to each side, so for height
                // 100 l1 runs from -200 to 200 and still covers the view after Transform moves the
                // canvas.
                l1.Y1 = -2 * canvas.ActualHeight;
                l1.Y2 = 2 * canvas.ActualHeight;
                l2.X1 = -2 * canvas.ActualWidth;
                l2.X2 = 2 * canvas.ActualWidth;
                canvas.RenderTransform = Transform;
            }
        }

        private void SetHasCrossHairs(CrosshairMode value)
        {
            // Setting the mode it already has is ignored, so the shapes are not added again.
            if (crosshairMode == value) return;
            crosshairMode = value;
            if (crosshairMode != CrosshairMode.None)
            {
                // Removing before adding keeps each shape in the children only once and puts the
                // shapes after all other children, so they are drawn on top.
                canvas.Children.Remove(l1);
                canvas.Children.Remove(l2);
                canvas.Children.Remove(circle);
            
                canvas.Children.Add(l1);
                canvas.Children.Add(l2);
                canvas.Children.Add(circle);
                AssertDrawing();
            }
            else
            {
                canvas.Children.Remove(l1);
                canvas.Children.Remove(l2);
                canvas.Children.Remove(circle);
            }
        }

        /// <summary>
        /// Stores the transform and redraws; the transform reaches the canvas only while the mode
        /// is Image.
        /// </summary>
        public void SetTransform(Transform transform)
        {
            Transform = transform;
            AssertDrawing();
        }

        public CrosshairMode CrosshairMode
        {
            get { return crosshairMode;}
            set { SetHasCrossHairs(value); }
        }

        public List<UIElement> UIElements { get; private set; }
        public Transform Transform { get; private set; }
    }
}
