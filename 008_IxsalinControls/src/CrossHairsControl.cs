/*
 * Draws a red crosshair on a given canvas: a vertical and a horizontal line through the centre
 * plus a circle 40 units wide. The three shapes are created once in the constructor and reused.
 * Setting DrawCrosshairs to true adds them to the canvas children and lays them out, and setting
 * it to false removes them. Canvas size changes lay the shapes out again, but only while they are
 * shown.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace Ixsalin.Controls
{
    class CrossHairsControl
    {
        private Canvas canvas;
        private bool hasCrosshairs;
        private Line l1, l2;
        private Ellipse circle;
        public CrossHairsControl(Canvas canvas)
        {
            this.canvas = canvas;
            this.canvas.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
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
            // hasCrosshairs is already false here, so SetHasCrossHairs returns at once and nothing
            // is added to the canvas.
            DrawCrosshairs = false;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssertDrawing();
        }

        /// <summary>
        /// Lays the shapes out from the canvas's actual size. For a 200 by 100 canvas, the vertical
        /// line runs at x = 100 from y 0 to 100, the horizontal line at y = 50, and the circle is
        /// placed at left 80, top 30 with size 40 by 40.
        /// </summary>
        private void AssertDrawing()
        {
            if (!hasCrosshairs)
            {
                return;
            }            
            double middleW = 0.5 * canvas.ActualWidth;
            double middleH = 0.5 * canvas.ActualHeight;
            l1.X1 = middleW;
            l1.X2 = middleW;
            l1.Y1 = 0;
            l1.Y2 = canvas.ActualHeight;
            l2.X1 = 0;
            l2.X2 = canvas.ActualWidth;
            l2.Y1 = middleH;
            l2.Y2 = middleH;
            double radius = 20;
            Canvas.SetLeft(circle, middleW - radius);
            Canvas.SetTop(circle, middleH - radius);
            circle.Width = 2 * radius;
            circle.Height = 2 * radius;
        }

        private void SetHasCrossHairs(bool value)
        {
            // This guard keeps the same shapes from being added to Children twice, which WPF
            // rejects for an element that is already a child.
            if (hasCrosshairs == value)
            {
                return;
            }
            hasCrosshairs = value;
            if (hasCrosshairs)
            {
                int i;
                i = canvas.Children.Add(l1);
                i = canvas.Children.Add(l2);
                i = canvas.Children.Add(circle);
                // This runs after hasCrosshairs is set, because AssertDrawing returns early while
                // the flag is false.
                AssertDrawing();
            }
            else
            {
                canvas.Children.Remove(l1);
                canvas.Children.Remove(l2);
                canvas.Children.Remove(circle);
            }
        }

        public bool DrawCrosshairs
        {
            get 
            { 
                return hasCrosshairs; 
            }
            set 
            {
                SetHasCrossHairs(value);
            }
        }
    }
}
