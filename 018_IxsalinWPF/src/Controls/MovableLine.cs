/*
 * Draws a vertical marker line across the full height of a histogram canvas and lets the user drag
 * it sideways. The line keeps both an axis value and its screen x. A drag converts the mouse x to
 * an axis value through the shared IAxesHelper, clamps it, converts it back and raises
 * CurrentPositionChanged. SetCurrentPosition and Refresh go the other way and raise no event. A
 * wider transparent twin line shares the same mouse handlers to enlarge the grab area, and because
 * handlers sit on the parent canvas, Shutdown must be called before the line is dropped.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A class that encapsulates the a movable, coloured line on a canvas representing a histogram's black, white or gray pointer
    /// </summary>
    internal class MovableLine
    {
        private Canvas mainCanvas;
        private Line line;
        private Line surroundingLine;
        private double screenPosition;
        /// <summary>
        /// The axis value is the authoritative position; screenPosition is derived from it through
        /// axisHelper and drawn by AssertPosition.
        /// </summary>
        private double axisPosition;
        /// <summary>
        /// True from a left press on either line, or from a SetMouseIsDown call, until a left or
        /// right release; OnMouseMove ignores moves while it is false.
        /// </summary>
        private bool mouseIsDown;

        private double boundLow;
        private double boundHigh;

        private IAxesHelper axisHelper;


        /// <summary>
        /// Creates a MovableLine
        /// </summary>
        /// <param name="parent">The parent canvas that contains the axes</param>
        /// <param name="colour">The colour of the line</param>
        /// <param name="initPosition">The axis position that the line is initially set to</param>        
        public MovableLine(Canvas parent, Brush colour, int initPosition, IAxesHelper axisHelper)
        {
            this.mainCanvas = parent;
            this.axisPosition = initPosition;
            // The screen x comes from the helper's scale as it is now; if that scale changes
            // later, Refresh must be called to move the line.
            this.screenPosition = axisHelper.GetScreenX(initPosition);
            this.axisHelper = axisHelper;
            this.mouseIsDown = false;

            this.line = new Line();
            this.line.Stroke = colour;
            this.line.StrokeThickness = 2;
            this.line.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
            this.line.MouseLeftButtonUp += new MouseButtonEventHandler(OnMouseButtonUp);
            this.line.MouseRightButtonUp += new MouseButtonEventHandler(OnMouseButtonUp);
            this.line.MouseMove += new MouseEventHandler(OnMouseMove);
            this.line.MouseEnter += new MouseEventHandler(OnMouseEnter);
            this.line.MouseLeave += new MouseEventHandler(OnMouseLeave);

            // Moves over the parent canvas also reach OnMouseMove, which acts only while a drag is
            // in progress.
            parent.MouseMove += new MouseEventHandler(OnMouseMove);

            this.surroundingLine = new Line();
            // A transparent stroke is still hit-tested in WPF, so this invisible 10-pixel line
            // widens the clickable area around the 2-pixel visible one.
            this.surroundingLine.Stroke = Brushes.Transparent;
            this.surroundingLine.StrokeThickness = 10;
            this.surroundingLine.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
            this.surroundingLine.MouseLeftButtonUp += new MouseButtonEventHandler(OnMouseButtonUp);
            this.surroundingLine.MouseRightButtonUp += new MouseButtonEventHandler(OnMouseButtonUp);
            this.surroundingLine.MouseMove += new MouseEventHandler(OnMouseMove);
            this.surroundingLine.MouseEnter += new MouseEventHandler(OnMouseEnter);
            this.surroundingLine.MouseLeave += new MouseEventHandler(OnMouseLeave);
            // Added before the visible line so that the visible line draws on top of it.
            parent.Children.Add(this.surroundingLine);

            parent.Children.Add(this.line);
            parent.SizeChanged += new SizeChangedEventHandler(OnParentSizeChanged);            

            this.boundLow = 0;
            // The default drag bounds are 0 and 65535; callers narrow them through BoundLow and
            // BoundHigh.
            this.boundHigh = 65535;
            AssertPosition();
        }

        /// <summary>
        /// Call this before dereferencing to allow garbage collection
        /// </summary>
        public void Shutdown() 
        {            
            // Removing a newly built delegate works because delegates with the same target and
            // method compare equal; this drops the canvas's references to this object.
            this.mainCanvas.SizeChanged -= new SizeChangedEventHandler(OnParentSizeChanged);
            this.mainCanvas.MouseMove -= new MouseEventHandler(OnMouseMove);
        }

        /// <summary>
        /// Resize the line if the mouse enters it
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            this.line.StrokeThickness = 5;
        }

        /// <summary>
        /// Resize the line if the mouse leaves it
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.line.StrokeThickness = 2;
        }

        /// <summary>
        /// Mouse down event - sets the line as being dragged        
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SetMouseIsDown();
            e.Handled = true;
        }

        /// <summary>
        /// Sets the line as being dragged
        /// </summary>
        public void SetMouseIsDown()
        {
            this.mouseIsDown = true;
            // Capturing the mouse keeps move and release events coming to the line even when the
            // cursor runs off it or off the canvas, so a fast drag is not lost.
            this.line.CaptureMouse();
        }

        /// <summary>
        /// Mouse move event.
        /// </summary> 
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!this.mouseIsDown) 
                return;

            //Screen position changed - work out the corresponding axis position.
            Point p = e.GetPosition(this.mainCanvas);
            // The mouse x is mapped to an axis value, clamped, and then mapped back, so past a
            // bound the line stops at the screen x of the clamped value instead of following the
            // cursor.
            this.screenPosition = p.X;            
            this.axisPosition = axisHelper.GetAxisX(this.screenPosition);
            
            // The checks run in order: a value below BoundLow becomes BoundLow, otherwise a value
            // under 1 becomes 0, otherwise a value above BoundHigh becomes BoundHigh. With the
            // default bounds, 0.6 becomes 0 and 70000 becomes 65535; if BoundLow is 100, then 50
            // becomes 100 before the under-1 rule is reached.
            if (this.axisPosition < this.boundLow) 
                this.axisPosition = this.boundLow;
            else if (this.axisPosition < 1) 
                this.axisPosition = 0;
            else if (this.axisPosition > this.boundHigh) 
                this.axisPosition = this.boundHigh;

            this.screenPosition = this.axisHelper.GetScreenX(this.axisPosition);

            AssertPosition();
            // Raised on every move during a drag, after the line has been redrawn, so handlers
            // read the clamped CurrentPosition.
            FireCurrentPositionChanged();
        }

        /// <summary>
        /// Mouse up event
        /// </summary>
        private void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.mouseIsDown = false;
            // Either button's release ends the drag and frees the capture taken in SetMouseIsDown.
            this.line.ReleaseMouseCapture();
            e.Handled = true;
        }

        /// <summary>
        /// Position need recaculating if the parent canvas changes size.
        /// </summary>
        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {            
            // Only the height is refreshed here, because the stored screen x is reused; Refresh
            // recomputes the screen x from the axis value.
            AssertPosition();
        }

        /// <summary>
        /// Calculate the position, in screen space - need to check that we are within bounds
        /// </summary>
        private void AssertPosition()
        {            
            //Calculate screen position and move the line - check value is within bounds
            double xPosition = this.screenPosition;
            // A zero axis range gives an infinite inverse in AxisHelper, so the screen x can come
            // out infinite or NaN; in that case the line keeps its previous place.
            if (double.IsNaN(xPosition) || double.IsInfinity(xPosition))
                return;                              
            this.line.X1 = xPosition;
            this.line.Y1 = 0;
            this.line.X2 = xPosition;
            // ActualHeight is 0 before the first layout pass; OnParentSizeChanged redraws the line
            // with the real height.
            this.line.Y2 = this.mainCanvas.ActualHeight;

            //Surrounding transparent line            
            this.surroundingLine.X1 = xPosition;
            this.surroundingLine.Y1 = 0;
            this.surroundingLine.X2 = xPosition;
            this.surroundingLine.Y2 = this.mainCanvas.ActualHeight;
        }

        /// <summary>
        /// Re-calculate the position, plus screen positions - re-applys the axis position value.
        /// </summary>
        public void Refresh()
        {
            // Keeps the axis value and recomputes the screen x after the axis scale or size
            // changes. Neither this method nor SetCurrentPosition raises CurrentPositionChanged.
            SetCurrentPosition(this.axisPosition);
        }

        /// <summary>
        /// Sets the x or axis value (NOT screen value) of the line
        /// </summary>
        public void SetCurrentPosition(double value)
        {
            // The value is stored unclamped; BoundLow and BoundHigh apply only to dragging.
            this.axisPosition = value;
            this.screenPosition = axisHelper.GetScreenX(value);
            AssertPosition();
        }

        /// <summary>
        /// Fires whenever the user changes the list position
        /// </summary>
        public event EventHandler CurrentPositionChanged;
        private void FireCurrentPositionChanged() { Tools.FireHandler(CurrentPositionChanged, this); }

        /// <summary>
        /// Gets the current x/axis position
        /// </summary>
        public double CurrentPosition { get { return this.axisPosition; } }

        /// <summary>
        /// Gets the screen position in the x. The corresponding y value is the parent canvas's height.
        /// </summary>
        public double XScreenPosition { get { return this.screenPosition; } }

        /// <summary>
        /// Gets of sets the lower bound - or axis value - that the movable line will stop if the user drags it. Defaults to 0.
        /// </summary>
        public double BoundLow { get { return this.boundLow; } set { this.boundLow = value; } }

        /// <summary>
        /// Gets of sets the upper bound - or axis value - that the movable line will stop if the user drags it. Defaults to 65535.
        /// </summary>
        public double BoundHigh { get { return this.boundHigh; } set { this.boundHigh = value; } }
    }
}
