/*
 * Provides a vertical marker line on a canvas that the user drags horizontally to pick an x-axis
 * value. Each position has two lines: a visible 2-pixel line and a wider transparent one behind it
 * that enlarges the hit area, and both use the same mouse handlers. A left press captures the
 * mouse; moves convert the pointer to axis units through the shared IAxesHelper, clamp to the
 * bounds, snap back to pixels and raise CurrentPositionChanged; a button release ends the drag.
 * Shutdown detaches the handlers placed on the parent canvas.
 */
using System;
using Ixsalin.Core;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixsalin.Controls
{
    internal class MovableLine
    {
        private EventHandler currentPositionChanged;

        private Canvas mainCanvas;
        private Line line;
        private Line surroundingLine;

        /// <summary>
        /// Pixel x and axis value are kept as a pair, but AssertPosition draws only the pixel
        /// value, so after the axes change Refresh must recompute it from the axis value.
        /// </summary>
        private double screenPosition;
        private double axisPosition;
        private bool mouseIsDown;

        private double boundLow;
        private double boundHigh;

        private IAxesHelper axisHelper;

        public MovableLine(Canvas parent, Brush colour, int initPosition, IAxesHelper axisHelper)
        {
            this.mainCanvas = parent;
            this.axisPosition = initPosition;
            // Uses the parameter because the axisHelper field is only assigned on the next line.
            this.screenPosition = axisHelper.GetScreenX(initPosition);
            this.axisHelper = axisHelper;

            this.mouseIsDown = false;

            this.line = new Line();
            this.line.Stroke = colour;
            this.line.StrokeThickness = 2;
            this.line.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseLeftButtonDown);
            this.line.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseButtonUp);
            this.line.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseButtonUp);
            this.line.MouseMove += new System.Windows.Input.MouseEventHandler(this.OnMouseMove);
            this.line.MouseEnter += new System.Windows.Input.MouseEventHandler(this.OnMouseEnter);
            this.line.MouseLeave += new System.Windows.Input.MouseEventHandler(this.OnMouseLeave);

            // Moves are also taken from the parent canvas; OnMouseMove checks mouseIsDown, so none
            // of these sources act outside a drag.
            parent.MouseMove += new System.Windows.Input.MouseEventHandler(this.OnMouseMove);
            this.surroundingLine = new Line();
            this.surroundingLine.Stroke = Brushes.Transparent;
            this.surroundingLine.StrokeThickness = 10;
            this.surroundingLine.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseLeftButtonDown);
            this.surroundingLine.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseButtonUp);
            this.surroundingLine.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseButtonUp);
            this.surroundingLine.MouseMove += new System.Windows.Input.MouseEventHandler(this.OnMouseMove);
            this.surroundingLine.MouseEnter += new System.Windows.Input.MouseEventHandler(this.OnMouseEnter);
            this.surroundingLine.MouseLeave += new System.Windows.Input.MouseEventHandler(this.OnMouseLeave);

            // Added before the visible line, so it lies beneath it while still catching clicks
            // near it.
            parent.Children.Add(this.surroundingLine);
            parent.Children.Add(this.line);
            
            parent.SizeChanged += new System.Windows.SizeChangedEventHandler(this.OnParentSizeChanged);

            this.boundLow = 0;
            // The bounds 0 to 65535 apply until BoundLow or BoundHigh is set.
            this.boundHigh = 65535;
            this.AssertPosition();
        }

        public event EventHandler CurrentPositionChanged
        {
            add { this.currentPositionChanged = (EventHandler)System.Delegate.Combine(this.currentPositionChanged, value); }
            remove { this.currentPositionChanged = (EventHandler)System.Delegate.Remove(this.currentPositionChanged, value); }
        }

        private void FireCurrentPositionChanged()
        {
            Tools.FireHandler(this.currentPositionChanged, this);
        }

        public void Shutdown()
        {
            this.mainCanvas.SizeChanged -= new System.Windows.SizeChangedEventHandler(this.OnParentSizeChanged);
            this.mainCanvas.MouseMove -= new System.Windows.Input.MouseEventHandler(this.OnMouseMove);
        }

        private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Thickens the visible line while the pointer is over either line; OnMouseLeave
            // restores 2.
            this.line.StrokeThickness = 5;
        }

        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.line.StrokeThickness = 2;
        }

        private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.SetMouseIsDown();
            e.Handled = true;
        }

        /// <summary>
        /// Public, so code outside can start a drag; capture goes to the visible line, which then
        /// receives the moves and the button release.
        /// </summary>
        public void SetMouseIsDown()
        {
            this.mouseIsDown = true;
            bool captured = this.line.CaptureMouse();            
        }

        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!this.mouseIsDown)
            {
                return;
            }

            System.Windows.Point p = e.GetPosition(this.mainCanvas);
            this.screenPosition = p.X;
            this.axisPosition = this.axisHelper.GetAxisX(this.screenPosition);

            // Clamp: below BoundLow gives BoundLow; otherwise, when BoundLow is 0 or less,
            // anything under 1 becomes 0; otherwise anything above BoundHigh gives BoundHigh. With
            // bounds 0 and 65535, axis 0.6 becomes 0 and 70000 becomes 65535.
            if (this.axisPosition < this.boundLow)
            {
                this.axisPosition = this.boundLow;
            }
            else
            {
                if (this.axisPosition < 1 && this.boundLow <= 0)
                {
                    this.axisPosition = 0;
                }
                else if(this.axisPosition > this.boundHigh)
                {
                    this.axisPosition = this.boundHigh;
                }
            }

            // Recomputing pixels from the clamped value makes the line stop at a bound instead of
            // following the pointer past it.
            this.screenPosition = this.axisHelper.GetScreenX(this.axisPosition);

            this.AssertPosition();
            this.FireCurrentPositionChanged();
        }

        private void OnMouseButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Left and right button releases both end the drag and release capture.
            this.mouseIsDown = false;
            this.line.ReleaseMouseCapture();
            e.Handled = true;
        }

        private void OnParentSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            this.AssertPosition();
        }

        private void AssertPosition()
        {
            double screenX = this.screenPosition;

            // Drawing is skipped for non-finite positions, such as when a zero axis range makes
            // the cached reciprocal infinite; the line then keeps its previous place.
            if (double.IsNaN(screenX) || double.IsInfinity(screenX))
            {
                return;
            }

            this.line.X1 = screenX;
            this.line.Y1 = 0;
            this.line.X2 = screenX;
            // Spans the canvas's current full height, so a parent resize has to redraw the line.
            this.line.Y2 = this.mainCanvas.ActualHeight;

            this.surroundingLine.X1 = screenX;
            this.surroundingLine.Y1 = 0;
            this.surroundingLine.X2 = screenX;
            this.surroundingLine.Y2 = this.mainCanvas.ActualHeight;
        }

        public void Refresh()
        {
            this.SetCurrentPosition(this.axisPosition);
        }

        /// <summary>
        /// Neither clamps to the bounds nor raises CurrentPositionChanged.
        /// </summary>
        public void SetCurrentPosition(double value)
        {
            this.axisPosition = value;
            this.screenPosition = this.axisHelper.GetScreenX(value);
            this.AssertPosition();
        }

        public double CurrentPosition
        {
            get { return this.axisPosition; }
        }

        public double XScreenPosition
        {
            get { return this.screenPosition; }
        }

        public double BoundLow
        {
            get { return this.boundLow; }
            set { this.boundLow = value; }
        }
        public double BoundHigh
        {
            get { return this.boundHigh; }
            set { this.boundHigh = value; }
        }

    }
}
