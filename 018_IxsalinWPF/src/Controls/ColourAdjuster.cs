/*
 * Lays a transparent, initially collapsed canvas over a parent canvas and turns horizontal drags
 * on it into changes of a single value measured in x-axis units. A press records the current value
 * and the axis x under the mouse. Each move while pressed sets the value to the recorded value
 * plus the axis distance moved, then raises ValueUpdated. The overlay is kept the size of the
 * parent through the parent's SizeChanged event, and Visibility shows or hides it.
 */
using System;
using Ixsalin.Core;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A panel that allows the translation of colour line data to a line 
    /// </summary>
    internal class ColourAdjuster
    {
        private Canvas parent;
        private Canvas surface;
        private IAxesHelper axisHelper;
        private double value;

        private bool isMouseDown;
        private double originalValue;
        private double anchorValue;

        /// <summary>
        /// Creates a ColourAdjuster
        /// </summary>
        /// <param name="parent">The parent control</param>
        /// <param name="axisHelper">An axis helper that knows whether we're using linear/log and about the dimensions of the parent</param>
        public ColourAdjuster(Canvas parent, IAxesHelper axisHelper)
        {
            this.parent = parent;
            this.axisHelper = axisHelper;

            this.surface = new Canvas();
            // A transparent background makes the whole overlay hit-testable; while collapsed, it
            // takes no mouse input at all.
            this.surface.Background = Brushes.Transparent;
            this.surface.Visibility = Visibility.Collapsed;
            this.parent.Children.Add(this.surface);
            
            this.value = 0;
            this.isMouseDown = false;
            this.anchorValue = 0; //X value, not screen

            this.surface.MouseDown += new MouseButtonEventHandler(OnMouseDown);
            this.surface.MouseMove += new MouseEventHandler(OnMouseMove);
            this.surface.MouseUp += new MouseButtonEventHandler(OnMouseUp);
            this.surface.MouseLeave += new MouseEventHandler(OnMouseLeave);

            AssertSize();
            this.parent.SizeChanged += new SizeChangedEventHandler(OnParentSizeChanged);
        }

        /// <summary>
        /// Start responding to mouse events
        /// </summary>
        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isMouseDown = true;
            this.originalValue = this.value;
            // The anchor is stored in axis units, not pixels, so the drag amount follows the axis
            // scale.
            this.anchorValue = this.axisHelper.GetAxisX(e.GetPosition(this.surface).X);
            this.surface.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Updates the value while the mouse is dragged
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!this.isMouseDown)
                return;            

            //Difference in x axis value.
            double value = this.axisHelper.GetAxisX(e.GetPosition(this.surface).X);
            // The drag delta is in axis units. With a value of 100, a press at axis 1000 and the
            // mouse now at axis 1250, the value becomes 350. On a log axis, equal pixel moves give
            // unequal changes.
            this.value = this.originalValue + (value - this.anchorValue);
            this.FireValueUpdated();
        }

        private void OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isMouseDown = false;
            this.surface.ReleaseMouseCapture();
        }

        /// <summary>
        /// Stop responding to mouse events
        /// </summary>
        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the overlay ends the drag, so later moves are ignored until the next press.
            this.isMouseDown = false;
        }

        /// <summary>
        /// resize if parent changes size.
        /// </summary>
        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssertSize();
        }

        /// <summary>
        /// asserts the size of the control
        /// </summary>
        private void AssertSize()
        {
            // ActualWidth and ActualHeight are 0 before the parent's first layout, so the size set
            // in the constructor can be zero until SizeChanged fires.
            this.surface.Width = parent.ActualWidth;
            this.surface.Height = parent.ActualHeight;
        }

        /// <summary>
        /// Sets the current value in axis terms.
        /// </summary>
        public void SetValue(double value)
        {
            // Unlike a drag, setting the value here does not raise ValueUpdated.
            this.value = value;
        }

        /// <summary>
        /// Updates whenever the value is updated
        /// </summary>
        public event EventHandler ValueUpdated;
        private void FireValueUpdated() { Tools.FireHandler(this.ValueUpdated, this); }

        /// <summary>
        /// Gets or sets the current value
        /// </summary>
        public double Value { get { return this.value; } set { this.SetValue(value); } }

        /// <summary>
        /// Gets or sets the visibility<br />
        /// Visible - Shows<br />
        /// Hidden/Collapsed - Hides<br />
        /// </summary>
        public Visibility Visibility { get { return this.surface.Visibility; } set { this.surface.Visibility = value; } }
    }
}
