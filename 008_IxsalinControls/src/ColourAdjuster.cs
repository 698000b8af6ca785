/*
 * Turns horizontal mouse drags over its parent canvas into changes of a numeric value. A
 * transparent child canvas sized to the parent catches the mouse; a press records the current
 * value and the axis x under the pointer, each move while pressed adds the axis distance travelled
 * since the press and raises ValueUpdated, and a release or leaving the surface ends the drag.
 * Conversion uses the shared IAxesHelper, so the amount changed per pixel follows the current
 * x-axis scale.
 */
using System;
using System.Windows.Controls;
using Ixsalin.Core;
using System.Windows;
using System.Windows.Media;

namespace Ixsalin.Controls
{
    internal class ColourAdjuster
    {
        private EventHandler valueUpdated;

        private Canvas parent;
        private Canvas surface;
        private IAxesHelper axisHelper;

        private double value;
        private bool isMouseDown;
        private double originalValue;
        private double anchorValue;

        public ColourAdjuster(Canvas parent, IAxesHelper axisHelper)
        {
            this.parent = parent;
            this.axisHelper = axisHelper;

            this.surface = new Canvas();
            // A transparent rather than null background lets the empty canvas receive mouse events
            // in WPF; it starts collapsed, so it catches nothing until Visibility is set.
            this.surface.Background = Brushes.Transparent;
            this.surface.Visibility = Visibility.Collapsed;
            parent.Children.Add(this.surface);
            this.value = 0;
            this.isMouseDown = false;
            this.anchorValue = 0;

            this.surface.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDown);
            this.surface.MouseMove += new System.Windows.Input.MouseEventHandler(this.OnMouseMove);
            this.surface.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseUp);
            this.surface.MouseLeave += new System.Windows.Input.MouseEventHandler(this.OnMouseLeave);

            // Matches the parent's current size now and again on every parent resize.
            this.AssertSize();
            parent.SizeChanged += new SizeChangedEventHandler(this.OnParentSizeChanged);
        }

        public event EventHandler ValueUpdated
        {
            add { this.valueUpdated = (EventHandler)System.Delegate.Combine(this.valueUpdated, value); }
            remove { this.valueUpdated = (EventHandler)System.Delegate.Remove(this.valueUpdated, value); }
        }

        private void FireValueUpdated()
        {
            Tools.FireHandler(this.valueUpdated, this);
        }

        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isMouseDown = true;
            this.originalValue = this.value;
            // The anchor is kept in axis units, not pixels, so the change depends only on the
            // distance dragged along the axis.
            this.anchorValue = this.axisHelper.GetAxisX(e.GetPosition(this.surface).X);
            bool captured = this.surface.CaptureMouse();
            e.Handled = true;
        }

        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!this.isMouseDown)
            { return; }
            double x = this.axisHelper.GetAxisX(e.GetPosition(this.surface).X);
            // Example: value 5 at the press, anchor 100, pointer now at axis 130 gives 5 + 30 =
            // 35; moving back below the anchor lowers the value.
            this.value = this.originalValue + (x - this.anchorValue);
            
            this.FireValueUpdated();
        }

        private void OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isMouseDown = false;
            this.surface.ReleaseMouseCapture();
        }

        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only clears the drag flag; mouse capture is released in OnMouseUp.
            this.isMouseDown = false;
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.AssertSize();
        }

        private void AssertSize()
        {
            this.surface.Width = this.parent.ActualWidth;
            this.surface.Height = this.parent.ActualHeight;
        }

        /// <summary>
        /// Sets the value without raising ValueUpdated, so programmatic updates do not reach
        /// listeners.
        /// </summary>
        public void SetValue(double value)
        {
            this.value = value;
        }

        public double Value
        {
            get { return this.value; }
            set { this.SetValue(value); }
        }

        public Visibility Visibility
        {
            get { return this.surface.Visibility; }
            set { this.surface.Visibility = value; }
        }
    }
}
