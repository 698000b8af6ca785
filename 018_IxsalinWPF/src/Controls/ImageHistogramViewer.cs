/*
 * Plots an image histogram as WPF polylines on a canvas. Three draggable level lines (black,
 * white, grey) mirror a pixel stretcher's levels, and a colour adjuster edits per-channel offsets
 * in a colour balance. Assigning ImageHistogram hands the image, stretcher, colour balance and
 * axis settings to holder objects whose Updated events drive axis updates, redraws and tick
 * drawing. Nothing is drawn until OnApplyTemplate creates the canvases and level lines, and the
 * drawing methods return early while those are null. Size changes lay out the canvases again,
 * rescale the axis helpers and redraw from the latest image.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;
using Ixsalin.Image;
using Ixsalin.Image.Control;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A control for viewing an IImageHistogram's histogram.
    /// </summary>
    public class ImageHistogramViewer : Control
    {
        /// <summary>
        /// This is a 'Dependency Property' for use in XAML bindings.
        /// </summary>
        public static readonly DependencyProperty ImageHistogramProperty =
            DependencyProperty.RegisterAttached(
                "ImageHistogram",
                typeof(IImageHistogram),
                typeof(ImageHistogramViewer),
                new PropertyMetadata(OnImageHistogramChanged));

        /// <summary>
        /// Points the default style key at this type so the control takes its theme template, which
        /// must supply the named parts looked up in OnApplyTemplate.
        /// </summary>
        static ImageHistogramViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageHistogramViewer), new FrameworkPropertyMetadata(typeof(ImageHistogramViewer)));
        }

        /// <summary>
        /// Gets or sets the image histogram.
        /// </summary>
        /// <value>
        /// The image histogram.
        /// </value>
        public IImageHistogram ImageHistogram
        {
            get { return (IImageHistogram)GetValue(ImageHistogramProperty); }
            set { SetValue(ImageHistogramProperty, value); }
        }

        /// <summary>
        /// Every assignment, including one made by a binding, hands all the parts of the new
        /// histogram to the holders through SetImageHistogram.
        /// </summary>
        private static void OnImageHistogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The property is registered as attached, so this callback can fire for any
            // DependencyObject; the cast filters out anything that is not this control.
            var control = obj as ImageHistogramViewer;
            if (control != null)
            {
                control.SetImageHistogram(control.ImageHistogram);
            }
        }

        /// <summary>
        /// Template parts, all null until OnApplyTemplate runs; the drawing methods test axisCanvas
        /// or blackLine for null to detect that.
        /// </summary>
        private Border border;
        private Canvas fullCanvas;
        /// <summary>
        /// The main canvas that contains the other drawing elements.
        /// </summary>
        protected Canvas graphCanvas;
        private Canvas axisCanvas;
        /// <summary>
        /// The image histogram's tooltip
        /// </summary>
        protected ToolTip canvasToolTip;
        /// <summary>
        /// The image histogram's tooltip text
        /// </summary>
        protected TextBlock toolTipText;
        /// <summary>
        /// Path showing the stretch curve built by the gradient line helper; UpdateGradientLine
        /// replaces its geometry after every level change.
        /// </summary>
        private Path gradientLine;
        /// <summary>
        /// Draggable level lines created in OnApplyTemplate; their bounds are reset on every move
        /// so that black stays below white and grey stays between them.
        /// </summary>
        private MovableLine blackLine;
        private MovableLine whiteLine;
        private MovableLine grayLine;
        /// <summary>
        /// One histogram line per channel: the mono line is filled for mono images and the three
        /// colour lines for colour images. All four share the axis helper and the x range holders.
        /// </summary>
        private ColourLine monoLine;
        private ColourLine redLine;
        private ColourLine greenLine;
        private ColourLine blueLine;
        /// <summary>
        /// Shows and edits the offset of the channel picked by the viewer mode; it is collapsed in
        /// mono mode.
        /// </summary>
        private ColourAdjuster colourAdjuster;
        /// <summary>
        /// Holds various axis-related methods.
        /// </summary>
        protected AxisHelper axisHelper;
        /// <summary>
        /// Builds the stretch curve geometry from the pixel stretcher and the same x range holders
        /// used by the histogram lines.
        /// </summary>
        private GradientLineHelper gradientLineHelper;
        /// <summary>
        /// Holds an IPreFilteredImage that needs updating in a separate thread.
        /// </summary>
        protected SmartFireAndForgetHolder<IPreFilteredImage> imageFF;
        /// <summary>
        /// Wraps the current histogram's pixel stretcher; its ValuesUpdated event moves the level
        /// lines to the stored levels.
        /// </summary>
        private PixelStretcherHolder pixelStretcher;
        private IColourBalance colourBalance;
        /// <summary>
        /// Supplies the viewer mode and histogram options; null until an ImageHistogram is
        /// assigned.
        /// </summary>
        private IImageHistogramViewerControl imageHistogramControl;
        /// <summary>
        /// Setting holders that start with the defaults given in the constructor and are later
        /// handed the histogram's own settings through SetHandler; their Updated events drive axis
        /// and tick changes.
        /// </summary>
        private SmartSettableHandlerHolder<HistogramAxisType> xAxisType;
        private SmartSettableHandlerHolder<HistogramAxisType> yAxisType;
        private SmartSettableHandlerHolder<double> xMin;
        private SmartSettableHandlerHolder<double> xMax;
        private SmartSettableHandlerHolder<ImageHistogramMouseButtonMode> mouseMode;
        private SmartSettableHandlerHolder<ImageHistogramNormalTickType> normalTickType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageHistogramViewer"/> class.
        /// </summary>
        public ImageHistogramViewer()
        {
            // Each image delivered by the holder goes through AssertHistogram to Redraw, which
            // skips an image whose ID matches the last one drawn.
            imageFF = new SmartFireAndForgetHolder<IPreFilteredImage>();
            imageFF.Updated += AssertHistogram;

            pixelStretcher = new PixelStretcherHolder();
            // Stretcher changes, whether made by the mouse handlers here or from outside,
            // reposition the level lines and rebuild the stretch curve.
            pixelStretcher.ValuesUpdated.Updated += (i) => OnPixelStretcherUpdated();
            colourBalance = null;
            imageHistogramControl = null;
            // AssertAxes is subscribed before Redraw, so the axis helpers already hold the new
            // type when the histogram lines recalculate.
            xAxisType = new SmartSettableHandlerHolder<HistogramAxisType>(HistogramAxisType.Log);
            xAxisType.Updated += AssertAxes;
            xAxisType.Updated += Redraw;
            yAxisType = new SmartSettableHandlerHolder<HistogramAxisType>(HistogramAxisType.Log);
            yAxisType.Updated += AssertAxes;
            yAxisType.Updated += Redraw;
            // The x range starts at the stretcher's default black and white levels; a change to
            // either bound runs AssertXAxes.
            xMin = new SmartSettableHandlerHolder<double>(PixelStretcher.BlackLevelDefault);
            xMin.Updated += AssertXAxes;
            xMax = new SmartSettableHandlerHolder<double>(PixelStretcher.WhiteLevelDefault);
            xMax.Updated += AssertXAxes;
            // Mouse mode Default is the default: a left click always moves either the black or the
            // white line.
            mouseMode = new SmartSettableHandlerHolder<ImageHistogramMouseButtonMode>(ImageHistogramMouseButtonMode.Default);
            normalTickType = new SmartSettableHandlerHolder<ImageHistogramNormalTickType>(ImageHistogramNormalTickType.Default);

            axisHelper = new AxisHelper();
            // The initial y range of 0 to 100 holds only until an image is drawn, when
            // DrawMonoImage or AssertColourImage sets it to the tallest bucket count.
            axisHelper.SetValues(xMin, xMax, 0, 100);
            gradientLineHelper = new GradientLineHelper(pixelStretcher, xMin, xMax);

            // The stretch curve and the histogram lines are built here, before any template
            // exists, so the handlers that recalculate them can run at any time; their shapes join
            // the canvas in OnApplyTemplate.
            gradientLine = new Path();
            gradientLine.Stroke = Brushes.SaddleBrown;
            gradientLine.StrokeLineJoin = PenLineJoin.Round;
            gradientLine.SnapsToDevicePixels = true;
            monoLine = new ColourLine(Brushes.LightGray, axisHelper, xMin, xMax);
            redLine = new ColourLine(Brushes.DarkRed, axisHelper, xMin, xMax);
            blueLine = new ColourLine(Brushes.DarkBlue, axisHelper, xMin, xMax);
            greenLine = new ColourLine(Brushes.DarkGreen, axisHelper, xMin, xMax);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must name these parts. graphCanvas is dereferenced at once, and its
            // ToolTip must be a ToolTip object for the mouse move and leave handlers to work.
            border = Template.FindName("OuterBorder", this) as Border;
            fullCanvas = Template.FindName("FullCanvas", this) as Canvas;
            graphCanvas = Template.FindName("MainCanvas", this) as Canvas;
            axisCanvas = Template.FindName("AxisCanvas", this) as Canvas;
            canvasToolTip = graphCanvas.ToolTip as ToolTip;
            toolTipText = Template.FindName("ToolTipText", this) as TextBlock;

            graphCanvas.MouseLeftButtonDown += OnGraphCanvasMouseLeftButtonDown;
            graphCanvas.MouseRightButtonDown += OnGraphCanvasMouseRightButtonDown;

            // The stretch curve is added first, so the histogram lines added after it draw over
            // it.
            graphCanvas.Children.Add(gradientLine);
            graphCanvas.Children.Add(monoLine.Line);
            graphCanvas.Children.Add(redLine.Line);
            graphCanvas.Children.Add(blueLine.Line);
            graphCanvas.Children.Add(greenLine.Line);

            // Level lines are built from the current x range rather than from the stretcher;
            // AssertValues below then moves them to the stretcher's stored levels.
            double bmin = xMin.Value;
            double bmax = xMax.Value;

            blackLine = new MovableLine(graphCanvas, Brushes.Black, (int)bmin, axisHelper);
            blackLine.BoundLow = (int)bmin;
            // Starting bounds span the x range less one at the top; the position-changed handlers
            // and AssertValues narrow them later so the lines cannot cross.
            blackLine.BoundHigh = (int)(bmax) - 1;
            blackLine.CurrentPositionChanged += OnBlackLineCurrentPositionChanged;
            whiteLine = new MovableLine(graphCanvas, Brushes.White, (int)bmax, axisHelper);
            whiteLine.BoundLow = (int)bmin;
            whiteLine.BoundHigh = (int)(bmax) - 1;
            whiteLine.CurrentPositionChanged += OnWhiteLineCurrentPositionChanged;
            // Grey starts halfway along the x range, e.g. a range of 0 to 65535 gives (int)32767.5
            // = 32767, and it is bounded by the black and white starting positions.
            grayLine = new MovableLine(graphCanvas, Brushes.SaddleBrown, (int)(bmin + 0.5 * (bmax - bmin)), axisHelper);
            grayLine.BoundLow = blackLine.CurrentPosition;
            grayLine.BoundHigh = whiteLine.CurrentPosition;
            grayLine.CurrentPositionChanged += OnGrayLineCurrentPositionChanged;
            colourAdjuster = new ColourAdjuster(graphCanvas, axisHelper);
            colourAdjuster.ValueUpdated += OnColourAdjusterValueUpdated;
            if (imageHistogramControl != null)
            {
                AssertHistogramMode();
            }

            // Actual sizes can still be zero before the first layout pass; OnSizeChanged sets the
            // real sizes later.
            axisHelper.SetWidthAndHeight(graphCanvas.ActualWidth, graphCanvas.ActualHeight);
            gradientLineHelper.SetWidthAndHeight(graphCanvas.ActualWidth, graphCanvas.ActualHeight);

            // With the lines now present, AssertAxes reaches its refresh and tick steps, and
            // Redraw with null clears every histogram line, leaving only the stretch curve drawn.
            prevImageID = -1;
            AssertAxes();
            AssertValues();
            Redraw((IPreFilteredImage)null);
            DrawTicks();

            // Subscribed last, because OnSizeChanged dereferences the level lines and canvases
            // without checks.
            SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// Hands every part of the histogram to the local holders, then forces the visible state to
        /// match. AssertHistogram(null) clears the drawn lines and resets the last drawn ID, so the
        /// next image from the holder is always drawn. Colour offsets and stretches, the stretch
        /// curve and the colour adjuster follow. Before the template is applied, most of these
        /// steps return early.
        /// </summary>
        private void SetImageHistogram(IImageHistogram histogram)
        {
            if (histogram == null)
            {
                return;
            }

            imageFF.Set(histogram.Image);
            pixelStretcher.Set(histogram.PixelStretcher);
            colourBalance = histogram.ColourBalance;
            imageHistogramControl = histogram.ImageHistogramControl;
            xAxisType.SetHandler(histogram.XAxisType);
            yAxisType.SetHandler(histogram.YAxisType);
            xMin.SetHandler(histogram.XMin);
            xMax.SetHandler(histogram.XMax);
            mouseMode.SetHandler(histogram.MouseMode);
            normalTickType.SetHandler(histogram.NormalTickType);

            AssertHistogram(null);
            AssertColourBalance();
            UpdateGradientLine();
            AssertHistogramMode();
        }

        /// <summary>
        /// Called when [black line current position changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnBlackLineCurrentPositionChanged(object sender, EventArgs e)
        {
            // Keeps white and grey at least one unit above black, e.g. black at 1000 gives both a
            // low bound of 1001.
            whiteLine.BoundLow = blackLine.CurrentPosition + 1;
            grayLine.BoundLow = blackLine.CurrentPosition + 1;

            if (pixelStretcher != null)
            {
                // The position is passed through Equation.ClosestUShort before it is stored as the
                // stretcher's black level.
                pixelStretcher.Black.Value.Value = (int)(Equation.ClosestUShort(blackLine.CurrentPosition));
            }

            UpdateGradientLine();
        }

        /// <summary>
        /// Called when [white line current position changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnWhiteLineCurrentPositionChanged(object sender, EventArgs e)
        {
            // Mirror of the black handler: black and grey get an upper bound one below white, e.g.
            // white at 60000 caps both at 59999.
            blackLine.BoundHigh = whiteLine.CurrentPosition - 1;
            grayLine.BoundHigh = whiteLine.CurrentPosition - 1;

            if (pixelStretcher != null)
            {
                pixelStretcher.White.Value.Value = (int)(Equation.ClosestUShort(whiteLine.CurrentPosition));
            }

            UpdateGradientLine();
        }

        /// <summary>
        /// Called when [gray line current position changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnGrayLineCurrentPositionChanged(object sender, EventArgs e)
        {
            // Grey has no partner lines to rebound, so only the stretcher's grey level and the
            // curve change.
            if (pixelStretcher != null)
            {
                pixelStretcher.Gray.Value.Value = (int)(Equation.ClosestUShort(grayLine.CurrentPosition));
            }

            UpdateGradientLine();
        }

        /// <summary>
        /// Picks a line by comparing the click's screen x with the white and black lines' screen x,
        /// sets that line's level in the stretcher and on screen from the same axis value, and
        /// starts a drag with SetMouseIsDown. In mode Default, a click at or right of white moves white
        /// and anything left of it moves black, even between the lines. In mode LeftAdjustOnly, only clicks
        /// outside the black to white span move a line.
        /// </summary>
        private void OnGraphCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double screenXPos = e.GetPosition(graphCanvas).X;
            // Screen x is converted to axis units through the axis helper, so on a log axis the
            // same pixel yields a different level than on a linear one.
            double xPos = axisHelper.GetAxisX(screenXPos);

            if (mouseMode.Value == ImageHistogramMouseButtonMode.Default)
            {
                if (screenXPos >= whiteLine.XScreenPosition)
                {
                    pixelStretcher.White.Value.Value = (int)(Equation.ClosestUShort(xPos));
                    whiteLine.SetCurrentPosition(xPos);
                    whiteLine.SetMouseIsDown();
                }
                else
                {
                    pixelStretcher.Black.Value.Value = (int)(Equation.ClosestUShort(xPos));
                    blackLine.SetCurrentPosition(xPos);
                    blackLine.SetMouseIsDown();
                }
            }
            else if (mouseMode.Value == ImageHistogramMouseButtonMode.LeftAdjustOnly)
            {
                if (screenXPos >= whiteLine.XScreenPosition)
                {
                    pixelStretcher.White.Value.Value = (int)(Equation.ClosestUShort(xPos));
                    whiteLine.SetCurrentPosition(xPos);
                    whiteLine.SetMouseIsDown();
                }
                else if (screenXPos <= blackLine.XScreenPosition)
                {
                    pixelStretcher.Black.Value.Value = (int)(Equation.ClosestUShort(xPos));
                    blackLine.SetCurrentPosition(xPos);
                    blackLine.SetMouseIsDown();
                }
            }
        }

        /// <summary>
        /// Right click reverses mode Default's choice: at or left of black moves black, and anything to
        /// its right, including between the lines, moves white. In mode LeftAdjustOnly a right click does
        /// nothing.
        /// </summary>
        private void OnGraphCanvasMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mouseMode.Value == ImageHistogramMouseButtonMode.LeftAdjustOnly)
            {
                return;
            }

            double screenXPos = e.GetPosition(graphCanvas).X;
            double xPos = axisHelper.GetAxisX(screenXPos);

            if (screenXPos <= blackLine.XScreenPosition)
            {
                pixelStretcher.Black.Value.Value = (int)(Equation.ClosestUShort(xPos));
                blackLine.SetCurrentPosition(xPos);
                blackLine.SetMouseIsDown();
            }
            else
            {
                pixelStretcher.White.Value.Value = (int)(Equation.ClosestUShort(xPos));
                whiteLine.SetCurrentPosition(xPos);
                whiteLine.SetMouseIsDown();
            }
        }

        /// <summary>
        /// Runs whenever the stretcher reports new values, so level changes made outside this
        /// control also move the lines.
        /// </summary>
        private void OnPixelStretcherUpdated()
        {
            AssertValues();
            UpdateGradientLine();
        }

        /// <summary>
        /// Moves all three level lines to the stretcher's levels and rebuilds their bounds from
        /// those levels, e.g. black 100 and white 5000 give black an upper bound of 4998, white a
        /// lower bound of 102 and grey the range 101 to 4999. It returns until the template has
        /// created the lines.
        /// </summary>
        private void AssertValues()
        {
            if (blackLine == null)
            {
                return;
            }

            blackLine.SetCurrentPosition(pixelStretcher.Black.Value.Value);
            whiteLine.SetCurrentPosition(pixelStretcher.White.Value.Value);
            grayLine.SetCurrentPosition(pixelStretcher.Gray.Value.Value);

            blackLine.BoundHigh = pixelStretcher.White.Value.Value - 2;
            grayLine.BoundHigh = pixelStretcher.White.Value.Value - 1;
            whiteLine.BoundLow = pixelStretcher.Black.Value.Value + 2;
            grayLine.BoundLow = pixelStretcher.Black.Value.Value + 1;
        }

        /// <summary>
        /// Reads imageHistogramControl and colourBalance without null checks, so once the template
        /// exists it needs an ImageHistogram that supplies both.
        /// </summary>
        private void AssertHistogramMode()
        {
            if (colourAdjuster == null)
            {
                return;
            }

            if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.BlackWhite)
            {
                colourAdjuster.Visibility = Visibility.Collapsed;
                return;
            }

            colourAdjuster.Visibility = Visibility.Visible;
            // A mode outside the listed cases leaves the adjuster visible with its previous value.
            switch (imageHistogramControl.Mode.Value)
            {
                case ImageHistogramViewerMode.Red:
                    colourAdjuster.Value = colourBalance.RedOffset.Value.Value;
                    break;
                case ImageHistogramViewerMode.Green:
                    colourAdjuster.Value = colourBalance.GreenOffset.Value.Value;
                    break;
                case ImageHistogramViewerMode.Blue:
                    colourAdjuster.Value = colourBalance.BlueOffset.Value.Value;
                    break;
            }
        }

        /// <summary>
        /// Writes the adjuster's value back to the offset of the channel shown; in mono mode no
        /// case matches and nothing is written.
        /// </summary>
        private void OnColourAdjusterValueUpdated(object sender, EventArgs e)
        {
            switch (imageHistogramControl.Mode.Value)
            {
                case ImageHistogramViewerMode.Red:
                    colourBalance.RedOffset.Value.Value = colourAdjuster.Value;
                    break;
                case ImageHistogramViewerMode.Green:
                    colourBalance.GreenOffset.Value.Value = colourAdjuster.Value;
                    break;
                case ImageHistogramViewerMode.Blue:
                    colourBalance.BlueOffset.Value.Value = colourAdjuster.Value;
                    break;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseMove"/> routed event by performing the necessary actions. Calls OnMouseMove(MouseEventArgs).
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Works on the newest image in the holder. A missing image, or an empty bucket array,
            // returns without touching the tooltip; a missing histogram shows "No Data!".
            imageFF.PerformOnLatest((preFilteredImage) =>
            {
                if (preFilteredImage == null)
                {
                    return;
                }

                if (preFilteredImage.Image == null)
                {
                    return;
                }

                // The tooltip reads the full histogram of the main pixel list, not the reduced
                // histograms drawn as lines.
                IHistogram histogram = preFilteredImage.Image.GetMainPixelList().Histogram;
                if (histogram == null)
                {
                    toolTipText.Text = "No Data!";
                    return;
                }

                if (histogram.Buckets.Length == 0)
                {
                    return;
                }

                Point screenPoint = e.GetPosition(graphCanvas);
                int xValue = (int)axisHelper.GetAxisX(screenPoint.X);
                // Integer division maps a level to its bucket, e.g. level 1000 with bucket size
                // 256 lands in bucket 3.
                int index = xValue / histogram.BucketSize;

                // Out-of-range positions are clamped: left of the first bucket shows X 0 with
                // bucket 0's count, right of the last shows X 65535 with the last bucket's count.
                if (index < 0)
                {
                    xValue = 0;
                    index = 0;
                }
                else if (index >= histogram.Buckets.Length)
                {
                    xValue = Pixel.PixelMax;
                    index = histogram.Buckets.Length - 1;
                }

                int yValue = histogram.Buckets[index];

                toolTipText.Text = string.Format("X: {0} Y: {1}", xValue, yValue);
                // Opened from code on every move; OnMouseLeave closes it.
                canvasToolTip.IsOpen = true;
            });
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseEnter"/> routed event by performing the necessary actions. Calls OnMouseEnter(MouseEventArgs).
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseLeave"/> routed event by performing the necessary actions. Calls OnMouseLeave(MouseEventArgs).
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            canvasToolTip.IsOpen = false;
        }

        #region drawing
        /// <summary>
        /// Handler for the image holder's Updated event; it passes the delivered image on to
        /// Redraw.
        /// </summary>
        private void AssertHistogram(IPreFilteredImage image)
        {
            Redraw(image);
        }

        /// <summary>
        /// Recomputes each histogram line's shape from the data it already holds, after an axis
        /// type change.
        /// </summary>
        private void Redraw()
        {
            monoLine.Recalculate();
            redLine.Recalculate();
            greenLine.Recalculate();
            blueLine.Recalculate();
        }

        /// <summary>
        /// ID of the last image drawn, -1 when none; lets Redraw skip repeat deliveries of the same
        /// image.
        /// </summary>
        private int prevImageID;
        /// <summary>
        /// A null image always proceeds and clears the lines. An image with the last drawn ID
        /// returns at once, so after a size change the same image is reshaped only by the
        /// Recalculate calls. All lines are cleared before the type switch, so image types other
        /// than mono and colour show no histogram.
        /// </summary>
        private void Redraw(IPreFilteredImage preFilteredImage)
        {
            if (axisCanvas == null)
            {
                return;
            }

            if (preFilteredImage == null)
            {
                prevImageID = -1;
            }
            else
            {
                if (prevImageID == preFilteredImage.ID)
                {
                    return;
                }

                prevImageID = preFilteredImage.ID;
            }

            // Each step runs inside App.TimeAction under its own performance section.
            App.TimeAction(Core.IxsalinImagePerformanceSections.ImageHistogramViewerRedraw, () =>
            {
                App.TimeAction(Core.IxsalinImagePerformanceSections.ImageHistogramViewerUpdateGradientLine, UpdateGradientLine);

                IImage image = preFilteredImage == null ? null : preFilteredImage.Image;
                monoLine.SetHistogram(null);
                redLine.SetHistogram(null);
                greenLine.SetHistogram(null);
                blueLine.SetHistogram(null);

                if (image == null)
                {
                    return;
                }

                App.TimeAction(Core.IxsalinImagePerformanceSections.ImageHistogramViewerDrawImage, () =>
                {
                    switch (image.Type)
                    {
                        case ImageType.Mono:
                            DrawMonoImage(image as IMonoImage);
                            break;
                        case ImageType.Colour:
                            DrawColourImage(image as IColourImage);
                            break;
                    }
                });
            });
        }

        /// <summary>
        /// Without a viewer control it uses a 0.1 margin. With one, the margin is 0.1 or 0
        /// depending on UseHistogramMargin, and IgnoreZero is passed through.
        /// </summary>
        private void DrawMonoImage(IMonoImage monoImage)
        {
            if (monoImage == null)
            {
                return;
            }

            IHistogram histogram = null;
            App.TimeAction(Core.IxsalinImagePerformanceSections.ImageHistogramViewerHistogramCreate, () =>
            {
                if (imageHistogramControl == null)
                {
                    histogram = monoImage.Pixels.ReducedHistogram(0.1);
                }
                else
                {
                    if (imageHistogramControl.UseHistogramMargin)
                    {
                        histogram = monoImage.Pixels.ReducedHistogram(0.1, imageHistogramControl.IgnoreZero);
                    }
                    else
                    {
                        histogram = monoImage.Pixels.ReducedHistogram(0, imageHistogramControl.IgnoreZero);
                    }
                }
            });

            axisHelper.SetYValues(0.0, histogram.MaxBucketValue());
            // The stretch curve always spans 0 to 65535 vertically, whatever the bucket counts.
            gradientLineHelper.SetYValues(0.0, 65535);

            App.TimeAction(Core.IxsalinImagePerformanceSections.ImageHistogramViewerMonoColourLineSetHistogram, () =>
            {
                monoLine.SetHistogram(histogram);
            });
        }

        private void DrawColourImage(IColourImage colourImage)
        {
            AssertColourImage(colourImage);
        }

        /// <summary>
        /// Unlike the mono path, the colour histograms always use the 0.1 margin and ignore the
        /// viewer control's options. All three lines share one y range set by the tallest bucket of
        /// any channel, so their heights compare directly, e.g. maxima of 500, 800 and 300 give a
        /// range of 0 to 800.
        /// </summary>
        private void AssertColourImage(IColourImage colourImage)
        {
            if (colourImage == null)
            {
                return;
            }

            redLine.Clear();
            blueLine.Clear();
            greenLine.Clear();

            // Offsets and stretches are applied to the lines before their histograms are set.
            AssertColourBalance();

            IHistogram redHistogram = colourImage.RedPixels.ReducedHistogram(0.1);
            IHistogram blueHistogram = colourImage.BluePixels.ReducedHistogram(0.1);
            IHistogram greenHistogram = colourImage.GreenPixels.ReducedHistogram(0.1);
            double redMax = redHistogram.MaxBucketValue();
            double blueMax = blueHistogram.MaxBucketValue();
            double greenMax = greenHistogram.MaxBucketValue();

            double max = Equation.Max(redMax, blueMax);
            max = Equation.Max(max, greenMax);

            axisHelper.SetYValues(0.0, max);
            gradientLineHelper.SetYValues(0.0, 65535);

            redLine.SetHistogram(redHistogram);
            blueLine.SetHistogram(blueHistogram);
            greenLine.SetHistogram(greenHistogram);
        }

        /// <summary>
        /// Copies each channel's offset and stretch from the colour balance to its line; does
        /// nothing until a colour balance is assigned.
        /// </summary>
        private void AssertColourBalance()
        {
            if (colourBalance == null)
            {
                return;
            }

            redLine.Offset = colourBalance.RedOffset.Value.Value;
            redLine.Stretch = colourBalance.RedStretch.Value.Value;
            blueLine.Offset = colourBalance.BlueOffset.Value.Value;
            blueLine.Stretch = colourBalance.BlueStretch.Value.Value;
            greenLine.Offset = colourBalance.GreenOffset.Value.Value;
            greenLine.Stretch = colourBalance.GreenStretch.Value.Value;
        }

        /// <summary>
        /// Both axis types go to the axis helper and the x type to the curve helper. Refreshing the
        /// level lines and drawing ticks wait until the template has made the lines.
        /// </summary>
        private void AssertAxes()
        {
            if (axisHelper == null)
            {
                return;
            }

            axisHelper.SetXAxisType(xAxisType.Value);
            axisHelper.SetYAxisType(yAxisType.Value);
            gradientLineHelper.SetXAxisType(xAxisType.Value);

            if (blackLine == null)
            {
                return;
            }

            blackLine.Refresh();
            whiteLine.Refresh();
            grayLine.Refresh();

            DrawTicks();
        }

        /// <summary>
        /// Pushes the new x range to every histogram line and both helpers, then redraws the ticks.
        /// </summary>
        private void AssertXAxes()
        {
            double xmin = xMin.Value;
            double xmax = xMax.Value;

            monoLine.XMin = xmin;
            monoLine.XMax = xmax;
            redLine.XMin = xmin;
            redLine.XMax = xmax;
            greenLine.XMin = xmin;
            greenLine.XMax = xmax;
            blueLine.XMin = xmin;
            blueLine.XMax = xmax;
            axisHelper.SetXValues(xmin, xmax);
            gradientLineHelper.SetXValues(xmin, xmax);
            DrawTicks();
        }

        /// <summary>
        /// Turns a histogram into a polyline with one point per bucket, at the bucket's centre,
        /// e.g. bucket size 256 puts bucket 2 at 2*256+128 = 640. Buckets whose centre lies outside
        /// the x range are skipped, and the offset shifts points along x only after that test. With
        /// no bucket in range, the figure gets no start point and no segments.
        /// </summary>
        private PathGeometry CreateGeometry(IHistogram histogram, AxisHelper axisHelper, double offset = 0)
        {
            int[] buckets = histogram.Buckets;
            int numBuckets = buckets.Length;
            int bucketSize = histogram.BucketSize;
            double halfBucketSize = 0.5 * bucketSize;

            PathGeometry figures = new PathGeometry();
            PathFigure figure = new PathFigure();
            bool figureStarted = false;
            for (int i = 0; i < numBuckets; i++)
            {
                double hAxis = i * bucketSize + halfBucketSize;

                if (hAxis < xMin.Value)
                {
                    continue;
                }

                // Centres rise with the index, so the first centre past the top of the range ends
                // the loop.
                if (hAxis > xMax.Value)
                {
                    break;
                }

                double vAxis = buckets[i];
                Point screenPoint = axisHelper.GetScreenPoint(hAxis + offset, vAxis);
                // The first point in range starts the figure, and each later one adds a stroked
                // segment to it.
                if (figureStarted)
                {
                    figure.Segments.Add(new LineSegment(screenPoint, true));
                }
                else
                {
                    figure.StartPoint = screenPoint;
                    figureStarted = true;
                }
            }
            figures.Figures.Add(figure);
            return figures;
        }

        private void UpdateGradientLine()
        {
            gradientLine.Data = gradientLineHelper.CreateGeometry();
        }

        /// <summary>
        /// On a log axis it labels both range ends plus each power of ten from 1 to 10000 above the
        /// minimum, with dashed lines only at the powers, e.g. a minimum of 50 gives labels at 50,
        /// 100, 1000, 10000 and the maximum. On a linear axis the Full style labels the ends plus
        /// 10K to 60K with lines, and MinMax labels only 0 and the maximum.
        /// </summary>
        private void DrawTicks()
        {
            App.TimeAction(Core.IxsalinImagePerformanceSections.ImageHistogramViewerDrawTicks, () =>
            {
                if (axisCanvas == null)
                {
                    return;
                }

                axisCanvas.Children.Clear();

                if (xAxisType.Value == HistogramAxisType.Log)
                {
                    AddTick(xMin.Value, xMin.Value.ToString(), false);
                    for (int i = 0; i <= 4; i++)
                    {
                        double power = Math.Pow(10, i);
                        if (power > xMin.Value)
                        {
                            AddTick(power, power.ToString(), true);
                        }
                    }
                    AddTick(xMax.Value, xMax.Value.ToString(), false);
                }
                else
                {
                    switch (normalTickType.Value)
                    {
                        case ImageHistogramNormalTickType.Default:
                            AddTick(xMin.Value, xMin.Value.ToString(), false);
                            for (int i = 1; i <= 6; i++)
                            {
                                double value = i * 10000;
                                // The label is built from the loop index, e.g. i = 3 gives "30K"
                                // placed at 30000.
                                AddTick(value, string.Format("{0}0K", i), true);
                            }
                            AddTick(xMax.Value, xMax.Value.ToString(), false);
                            break;
                        case ImageHistogramNormalTickType.MaxMinOnly:
                            AddTick(0, "0", false);
                            AddTick(xMax, xMax.ToString(), false);
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Adds the tick.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="text">The text.</param>
        /// <param name="includeTickLine">if set to <c>true</c> [include tick line].</param>
        protected void AddTick(double value, string text, bool includeTickLine)
        {
            // Centres a label on the screen x of an axis value, with its optional dashed line at
            // the same x. The line is not hit-testable, so it never blocks mouse input on the axis
            // canvas.
            TextBlock tickText = new TextBlock();
            tickText.Text = text;
            tickText.Foreground = Foreground;
            double pos = axisHelper.GetScreenX(value);

            axisCanvas.Children.Add(tickText);
            // Measuring with unbounded space gives the label's natural width in DesiredSize before
            // any layout pass has run for it.
            tickText.Measure(new Size(double.MaxValue, double.MaxValue));
            Canvas.SetTop(tickText, 0);
            Canvas.SetLeft(tickText, pos - 0.5 * tickText.DesiredSize.Width);

            if (includeTickLine)
            {
                Line tickLine = new Line();
                tickLine.Stroke = Brushes.LightGray;
                tickLine.Opacity = 0.5;
                tickLine.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });
                tickLine.X1 = pos;
                tickLine.X2 = pos;
                tickLine.Y1 = 0;
                // Negative Y2 extends the line upward out of the axis canvas, across the graph
                // area that OnSizeChanged places directly above it.
                tickLine.Y2 = -graphCanvas.ActualHeight;
                tickLine.IsHitTestVisible = false;
                axisCanvas.Children.Add(tickLine);
            }
        }

        #endregion

        /// <summary>
        /// The graph width is the full width less 18 on each side, and the height is the full
        /// height less 20 at the top and 7 for the axis strip, each clamped to at least 1. For
        /// example, a 300 by 200 full canvas gives a 264 by 173 graph and an axis strip 7 high.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double xMargin = 18;
            double yMargin = 7;

            double margin1OnLeft = 10;
            double margin1OnTop = 10;

            double mainWidth = Equation.BoundLow(fullCanvas.ActualWidth - 2 * xMargin, 1);
            double mainHeight = Equation.BoundLow(Equation.BoundLow(fullCanvas.ActualHeight - (margin1OnTop + margin1OnLeft), 1) - yMargin, 1);
            graphCanvas.Width = mainWidth;
            graphCanvas.Height = mainHeight;
            axisCanvas.Width = mainWidth;
            axisCanvas.Height = yMargin;

            Canvas.SetLeft(graphCanvas, xMargin);
            Canvas.SetLeft(axisCanvas, xMargin);
            Canvas.SetTop(graphCanvas, margin1OnTop);
            // The axis canvas sits directly under the graph, which AddTick's upward tick lines
            // rely on.
            Canvas.SetTop(axisCanvas, margin1OnTop + graphCanvas.Height);

            // Helpers get the new size before anything below converts between axis and screen
            // coordinates.
            axisHelper.SetWidthAndHeight(mainWidth, graphCanvas.Height);
            gradientLineHelper.SetWidthAndHeight(mainWidth, graphCanvas.Height);

            blackLine.Refresh();
            whiteLine.Refresh();
            grayLine.Refresh();

            monoLine.Recalculate();
            redLine.Recalculate();
            greenLine.Recalculate();
            blueLine.Recalculate();

            // The histogram lines were just recalculated at the new size; Redraw then rebuilds
            // them from the latest image unless that image's ID was already drawn.
            if (imageFF == null)
            {
                Redraw((IPreFilteredImage)null);
            }
            else
            {
                imageFF.PerformOnLatest(Redraw);
            }
            DrawTicks();
            UpdateGradientLine();
        }
        
    }

    /// <summary>
    /// Lets callers get a WPF Point from an axes helper whose own method returns the coordinates
    /// through ref parameters.
    /// </summary>
    internal static class IAxesHelperExtender
    {
        public static Point GetScreenPoint(this IAxesHelper axesHelper, double xAxis, double yAxis)
        {
            double x = 0;
            double y = 0;
            axesHelper.GetScreenPoint(xAxis, yAxis, ref x, ref y);
            return new Point(x, y);
        }
    }
}
