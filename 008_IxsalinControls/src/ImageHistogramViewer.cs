/*
 * Plots an image's histogram on a templated WPF control and lets the user set the black, gray and
 * white points of a pixel stretcher, as well as per-channel colour offsets. Dependency property
 * callbacks route into the Set and Assert methods. Most of those methods return early until
 * OnApplyTemplate has built the canvases, axis helpers and lines. Redraw clears the plotted
 * histograms and rebuilds them according to Image.Mode, and size changes re-lay out the canvases
 * before redrawing. The stretcher shown is a local copy cloned from the PixelStretcher property:
 * dragging or clicking the lines writes into that copy, and its Updated event repositions the
 * lines and redraws the gradient curve.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Controls
{
    /// <summary>
    /// interaction logic for the image histogram viewer
    /// </summary>
    public partial class ImageHistogramViewer : Control
    {
        #region DependencyProperties

        /// <summary>
        /// Image dependency property
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached(
            "Image",
            typeof(IImage),
            typeof(ImageHistogramViewer),
            new PropertyMetadata(OnImageChanged));

        /// <summary>
        /// Image Histogram Pixel Stretcher dependency property
        /// </summary>
        public static readonly DependencyProperty PixelStretcherProperty = DependencyProperty.RegisterAttached(
            "PixelStretcher",
            typeof(IPixelStretcher),
            typeof(ImageHistogramViewer),
            new PropertyMetadata(OnPixelStretcherChanged));

        /// <summary>
        /// Image Histogram Colour Balance dependency property
        /// </summary>
        public static readonly DependencyProperty ColourBalanceProperty = DependencyProperty.RegisterAttached(
            "ColourBalance",
            typeof(IColourBalance),
            typeof(ImageHistogramViewer),
            new PropertyMetadata(OnColourBalanceChanged));

        /// <summary>
        /// Image Histogram Viewer Control dependency property
        /// </summary>
        public static readonly DependencyProperty ImageHistogramControlProperty = DependencyProperty.RegisterAttached(
            "ImageHistogramControl", 
            typeof(IImageHistogramViewerControl), 
            typeof(ImageHistogramViewer), 
            new PropertyMetadata(OnImageHistogramControlChanged));

        /// <summary>
        /// Horizontal axis type
        /// </summary>
        public static readonly DependencyProperty XAxisTypeProperty = DependencyProperty.RegisterAttached(
            "XAxisType", 
            typeof(HistogramAxisType), 
            typeof(ImageHistogramViewer),
            new FrameworkPropertyMetadata(HistogramAxisType.LinearHistAxisType, OnXAxisTypeChanged));

        /// <summary>
        /// Vertical axis type
        /// </summary>
        public static readonly DependencyProperty YAxisTypeProperty = DependencyProperty.RegisterAttached(
            "YAxisType", 
            typeof(HistogramAxisType), 
            typeof(ImageHistogramViewer),
            new FrameworkPropertyMetadata(HistogramAxisType.LinearHistAxisType, OnYAxisTypeChanged));

        /// <summary>
        /// XMin dependency property
        /// </summary>
        public static readonly DependencyProperty XMinProperty = DependencyProperty.RegisterAttached(
            "XMin",
            typeof(double),
            typeof(ImageHistogramViewer),
            new FrameworkPropertyMetadata(200.0, OnXMinChanged));

        /// <summary>
        /// XMax dependency property
        /// </summary>
        public static readonly DependencyProperty XMaxProperty = DependencyProperty.RegisterAttached(
            "XMax",
            typeof(double),
            typeof(ImageHistogramViewer),
            new FrameworkPropertyMetadata(65535.0, OnXMaxChanged));

        #endregion

        #region Controls

        /// <summary>
        /// fullCanvas, graphCanvas and axisCanvas come from the template by name; graphCanvas holds
        /// the curves and movable lines, and axisCanvas holds the tick labels below it.
        /// </summary>
        private Canvas fullCanvas;
        private Canvas graphCanvas;
        private Canvas axisCanvas;
        /// <summary>
        /// The tooltip is the one assigned to GraphCanvas in the template; OnMouseMove writes the
        /// value under the mouse into toolTipText.
        /// </summary>
        private ToolTip canvasToolTip;
        private TextBlock toolTipText;
        private Path gradientLine;
        /// <summary>
        /// Draggable markers for the black, white and gray points, positioned in axis units rather
        /// than pixels.
        /// </summary>
        private MovableLine blackLine;
        private MovableLine whiteLine;
        private MovableLine grayLine;
        /// <summary>
        /// monoLine plots mono images, while the red, green and blue lines plot the channels of
        /// colour images.
        /// </summary>
        private ColourLine monoLine;
        private ColourLine redLine;
        private ColourLine greenLine;
        private ColourLine blueLine;
        private ColourAdjuster colourAdjuster;


        #endregion

        #region Fields

        /// <summary>
        /// axisHelper maps axis values to graph pixels for the histogram curves, with its Y range
        /// set to the largest bucket count. gradientLineAxisHelper shares the X range but keeps Y
        /// fixed at 0..65535.
        /// </summary>
        private AxisHelper axisHelper;
        private AxisHelper gradientLineAxisHelper;

        /// <summary>
        /// reference to the control exposed by our derived class - so it can recieve updates we think appropriate
        /// </summary>
        private IImageHistogramViewerControl imageHistogramControl;
        /// <summary>
        /// The histogram read by the mouse-move tooltip; for colour images it holds the blue
        /// channel. It is null from the start of Redraw until a draw method assigns it.
        /// </summary>
        private IHistogram histogram;

        #endregion

        /// <summary>
        /// our constructor
        /// </summary>
        static ImageHistogramViewer()
        {
            // this OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class
            // this style is defined in themes/generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageHistogramViewer), new FrameworkPropertyMetadata(typeof(ImageHistogramViewer)));
        }

        #region Public Properties


        /// <summary>
        /// the image to stretch
        /// </summary>
        public IImage Image
        {
            set { SetValue(ImageProperty, value); }
            get { return (IImage)GetValue(ImageProperty); }
        }

        /// <summary>
        /// the ImageHistogram's pixel stretcher
        /// </summary>
        public IPixelStretcher PixelStretcher
        {
            set { SetValue(PixelStretcherProperty, value); }
            get { return (IPixelStretcher)GetValue(PixelStretcherProperty); }
        }

        /// <summary>
        /// the ImageHistogram's colour balance
        /// </summary>
        public IColourBalance ColourBalance
        {
            set { SetValue(ColourBalanceProperty, value); }
            get { return (IColourBalance)GetValue(ColourBalanceProperty); }
        }

        /// <summary>
        /// the parent derived image viewer
        /// </summary>
        public IImageHistogramViewerControl ImageHistogramControl
        {
            get { return (IImageHistogramViewerControl)GetValue(ImageHistogramControlProperty); }
            set { SetValue(ImageHistogramControlProperty, value); }
        }

        /// <summary>
        /// the linear or log axis type for the horizontal axis
        /// </summary>
        public HistogramAxisType XAxisType
        {
            get { return (HistogramAxisType)GetValue(XAxisTypeProperty); }
            set { SetValue(XAxisTypeProperty, value); }
        }

        /// <summary>
        /// the linear or log axis type for the vertical axis
        /// </summary>
        public HistogramAxisType YAxisType
        {
            get { return (HistogramAxisType)GetValue(YAxisTypeProperty); }
            set { SetValue(YAxisTypeProperty, value); }
        }

        /// <summary>
        /// the minimum value to display on the horizontal axis - lower values will be ommitted
        /// </summary>
        public double XMin
        {
            get { return (double)GetValue(XMinProperty); }
            set { SetValue(XMinProperty, value); }
        }

        /// <summary>
        /// the maximum value to display on the horizontal axis - higher values will be ommitted
        /// </summary>
        public double XMax
        {
            get { return (double)GetValue(XMaxProperty); }
            set { SetValue(XMaxProperty, value); }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Because these properties are registered as attached, they can be set on other element
        /// types; the as-cast makes the callback ignore anything that is not a viewer.
        /// </summary>
        private static void OnImageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.SetImage(viewer.Image);
            }
        }

        private static void OnPixelStretcherChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.SetPixelStretcher(viewer.PixelStretcher);
            }
        }

        private static void OnColourBalanceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.SetColourBalance(viewer.ColourBalance);
            }
        }

        private static void OnImageHistogramControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.SetImageHistogramControl(viewer.ImageHistogramControl);
            }
        }

        /// <summary>
        /// Either axis type changing re-runs AssertAxes, which reconfigures both helpers, refreshes
        /// the markers and redraws everything.
        /// </summary>
        private static void OnXAxisTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.AssertAxes();
            }
        }

        private static void OnYAxisTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.AssertAxes();
            }
        }

        /// <summary>
        /// XMin and XMax changes go through AssertXAxes, which pushes the new range to the curves,
        /// helpers and marker bounds before it calls AssertAxes.
        /// </summary>
        private static void OnXMinChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.AssertXAxes();
            }
        }

        private static void OnXMaxChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramViewer viewer = obj as ImageHistogramViewer;
            if (viewer != null)
            {
                viewer.AssertXAxes();
            }
        }

        /// <summary>
        /// called when the control's template is applied, so look for our parts
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A fresh local stretcher is created here, so any PixelStretcher set before the
            // template was applied only reaches it through the CloneFrom call further down.
            pixelStretcher = new PixelStretcher();
            pixelStretcher.Updated += new SimpleHandler<IPixelStretcher>((i) => { OnPixelStretcherUpdated(); });

            axisHelper = new AxisHelper();
            // 0..100 is only the starting Y range; DrawMonoImage and DrawColourImage replace it
            // with the histogram's highest bucket count.
            axisHelper.SetValues(XMin, XMax, 0, 100);

            gradientLineAxisHelper = new AxisHelper();
            // The Y range 0..65535 matches the yValue = 65535 * fraction used when the gradient
            // curve is built.
            gradientLineAxisHelper.SetValues(XMin, XMax, 0, 65535);

            // The template must supply these named parts, because graphCanvas is used immediately
            // below without a null check.
            fullCanvas = Template.FindName("FullCanvas", this) as Canvas;
            graphCanvas = Template.FindName("GraphCanvas", this) as Canvas;
            axisCanvas = Template.FindName("AxisCanvas", this) as Canvas;

            canvasToolTip = graphCanvas.ToolTip as ToolTip;
            toolTipText = Template.FindName("ToolTipText", this) as TextBlock;

            // Clicks on empty graph area jump the black or white marker to the mouse position; see
            // the two handlers.
            graphCanvas.MouseLeftButtonDown += OnGraphCanvasMouseLeftButtonDown;
            graphCanvas.MouseRightButtonDown += OnGraphCanvasMouseRightButtonDown;

            // The gradient path is added before the histogram curves, so the curves draw over it
            // in the canvas.
            gradientLine = new Path();
            gradientLine.Stroke = Brushes.SaddleBrown;
            gradientLine.StrokeLineJoin = PenLineJoin.Round;
            gradientLine.SnapsToDevicePixels = true;
            graphCanvas.Children.Add(gradientLine);

            // All four curves share axisHelper, so changing its scale or size changes how every
            // curve is mapped.
            monoLine = new ColourLine(Brushes.LightGray, axisHelper, XMin, XMax);
            graphCanvas.Children.Add(monoLine.Line);

            redLine = new ColourLine(Brushes.DarkRed, axisHelper, XMin, XMax);
            graphCanvas.Children.Add(redLine.Line);

            blueLine = new ColourLine(Brushes.DarkBlue, axisHelper, XMin, XMax);
            graphCanvas.Children.Add(blueLine.Line);

            greenLine = new ColourLine(Brushes.DarkGreen, axisHelper, XMin, XMax);
            graphCanvas.Children.Add(greenLine.Line);

            // Black starts at XMin and white at XMax, and both are bounded to XMin..XMax-1. With
            // the defaults of 200 and 65535, those bounds are 200..65534.
            blackLine = new MovableLine(graphCanvas, Brushes.Black, (int)XMin, axisHelper);
            blackLine.BoundLow = (int)XMin;
            blackLine.BoundHigh = (int)XMax - 1;
            blackLine.CurrentPositionChanged += OnBlackLineCurrentPositionChanged;

            whiteLine = new MovableLine(graphCanvas, Brushes.White, (int)XMax, axisHelper);
            whiteLine.BoundLow = (int)XMin;
            whiteLine.BoundHigh = (int)XMax - 1;
            whiteLine.CurrentPositionChanged += OnWhiteLineCurrentPositionChanged;

            // Gray starts midway, so the defaults give (int)(200 + 0.5 * 65335) = 32867. It is
            // bounded by the black and white positions taken just above.
            grayLine = new MovableLine(graphCanvas, Brushes.SaddleBrown, (int)(XMin + 0.5 * (XMax - XMin)), axisHelper);
            grayLine.BoundLow = blackLine.CurrentPosition;
            grayLine.BoundHigh = whiteLine.CurrentPosition;
            grayLine.CurrentPositionChanged += OnGrayLineCurrentPositionChanged;


            // The adjuster is placed on the graph canvas; its ValueUpdated event writes the
            // current channel's offset back to the colour balance.
            colourAdjuster = new ColourAdjuster(graphCanvas, axisHelper);
            colourAdjuster.ValueUpdated += new EventHandler(OnColourAdjusterValueUpdated);

            // Before the first layout pass the actual size may still be zero; OnSizeChanged later
            // sets the real size.
            axisHelper.SetWidthAndHeight(graphCanvas.ActualWidth, graphCanvas.ActualHeight);
            gradientLineAxisHelper.SetWidthAndHeight(graphCanvas.ActualWidth, graphCanvas.ActualHeight);

            // This is where a PixelStretcher set before the template takes effect, because
            // SetPixelStretcher returns early while the local copy is null.
            if (PixelStretcher != null)
            {
                pixelStretcher.CloneFrom(PixelStretcher);
            }

            // Applies the axis types and performs the first Redraw.
            AssertAxes();

            // SizeChanged is hooked last, so its handler only runs once every part above exists.
            this.SizeChanged += OnSizeChanged;
        }


        /// <summary>
        /// Moving black raises the lower bound of white and gray to one above it, which keeps them
        /// to its right. The new position is converted with Equation.ClosestUShort before being
        /// stored as the stretcher's black point.
        /// </summary>
        private void OnBlackLineCurrentPositionChanged(object sender, EventArgs e)
        {
            whiteLine.BoundLow = blackLine.CurrentPosition + 1;
            grayLine.BoundLow = blackLine.CurrentPosition + 1;

            if (pixelStretcher != null)
            {
                pixelStretcher.BlackPoint.Value = (int)Equation.ClosestUShort(blackLine.CurrentPosition);
            }

            UpdateGradientLine();
        }

        /// <summary>
        /// Mirror of the black handler: black and gray are capped one below white, and the white
        /// point is stored.
        /// </summary>
        private void OnWhiteLineCurrentPositionChanged(object sender, EventArgs e)
        {
            blackLine.BoundHigh = whiteLine.CurrentPosition - 1;
            grayLine.BoundHigh = whiteLine.CurrentPosition - 1;

            if (pixelStretcher != null)
            {
                pixelStretcher.WhitePoint.Value = (int)Equation.ClosestUShort(whiteLine.CurrentPosition);
            }

            UpdateGradientLine();
        }

        /// <summary>
        /// Gray's bounds are not changed here; only the stretcher's gray point and the gradient
        /// curve are updated.
        /// </summary>
        private void OnGrayLineCurrentPositionChanged(object sender, EventArgs e)
        {
            if (pixelStretcher != null)
            {
                pixelStretcher.GrayPoint.Value = (int)Equation.ClosestUShort(grayLine.CurrentPosition);
            }

            UpdateGradientLine();
        }

        /// <summary>
        /// A left click at or right of the white marker's screen X moves white; any click further
        /// left moves black. SetMouseIsDown lets the click continue as a drag. pixelStretcher
        /// already exists here because this handler is attached after it is created.
        /// </summary>
        private void OnGraphCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(graphCanvas);
            var axisX = axisHelper.GetAxisX(p.X);
            if (p.X >= whiteLine.XScreenPosition)
            {
                pixelStretcher.WhitePoint.Value = (int)Equation.ClosestUShort(axisX);
                whiteLine.SetCurrentPosition(axisX);
                whiteLine.SetMouseIsDown();
                return;
            }

            pixelStretcher.BlackPoint.Value = (int)Equation.ClosestUShort(axisX);
            blackLine.SetCurrentPosition(axisX);
            blackLine.SetMouseIsDown();
        }

        /// <summary>
        /// Right click mirrors the left click: at or left of the black marker it moves black, and
        /// anywhere else it moves white.
        /// </summary>
        private void OnGraphCanvasMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(graphCanvas);
            var axisX = axisHelper.GetAxisX(p.X);
            if (p.X <= blackLine.XScreenPosition)
            {
                pixelStretcher.BlackPoint.Value = (int)Equation.ClosestUShort(axisX);
                blackLine.SetCurrentPosition(axisX);
                blackLine.SetMouseIsDown();
                return;
            }

            pixelStretcher.WhitePoint.Value = (int)Equation.ClosestUShort(axisX);
            whiteLine.SetCurrentPosition(axisX);
            whiteLine.SetMouseIsDown();
        }

        #region PixelStretcher Setters

        /// <summary>
        /// Before OnApplyTemplate the local copy is null, so the value is ignored here and copied
        /// in later by OnApplyTemplate instead.
        /// </summary>
        private void SetPixelStretcher(IPixelStretcher value)
        {
            if (pixelStretcher == null)
            {
                return;
            }

            pixelStretcher.CloneFrom(value);
        }

        private void OnPixelStretcherUpdated()
        {
            AssertValues();
            UpdateGradientLine();
        }

        private void AssertValues()
        {
            // Positions are set from the stretcher before the bounds. Black and white are then
            // kept two apart, with gray one inside each. For example, black 1000 and white 5000
            // give black a high bound of 4998, white a low bound of 1002, and gray a range of
            // 1001..4999.
            blackLine.SetCurrentPosition(pixelStretcher.BlackPoint.Value);
            whiteLine.SetCurrentPosition(pixelStretcher.WhitePoint.Value);
            grayLine.SetCurrentPosition(pixelStretcher.GrayPoint.Value);

            blackLine.BoundHigh = pixelStretcher.WhitePoint.Value - 2;
            grayLine.BoundHigh = pixelStretcher.WhitePoint.Value - 1;

            whiteLine.BoundLow = pixelStretcher.BlackPoint.Value + 2;
            grayLine.BoundLow = pixelStretcher.BlackPoint.Value + 1;
        }

        #endregion

        #region ColourBalance Setters

        /// <summary>
        /// The old balance is unsubscribed before the swap so it stops driving this control.
        /// AssertColourBalance then returns early if the lines are not built yet.
        /// </summary>
        private void SetColourBalance(IColourBalance value)
        {
            if (colourBalance != null)
            {
                colourBalance.Updated -= this.OnColourBalanceUpdated;
            }

            colourBalance = value;

            if (colourBalance != null)
            {
                colourBalance.Updated += this.OnColourBalanceUpdated;
                AssertColourBalance();
            }
        }

        private void OnColourBalanceUpdated(object sender, EventArgs e)
        {
            AssertColourBalance();
        }

        #endregion

        #region Colour Controls

        /// <summary>
        /// Same swap pattern as SetColourBalance; AssertHistogramMode syncs the adjuster
        /// immediately with the new control's mode.
        /// </summary>
        private void SetImageHistogramControl(IImageHistogramViewerControl value)
        {
            if (imageHistogramControl != null)
            {
                imageHistogramControl.ModeChanged -= this.OnImageHistogramControlModeChanged;
            }

            imageHistogramControl = value;

            if (imageHistogramControl != null)
            {
                imageHistogramControl.ModeChanged += OnImageHistogramControlModeChanged;
                AssertHistogramMode();
            }
        }

        private void OnImageHistogramControlModeChanged(object sender, EventArgs e)
        {
            AssertHistogramMode();
        }

        /// <summary>
        /// Mono hides the colour adjuster. Red, Green and Blue show it and load that channel's
        /// offset. Any other mode shows it without changing its value.
        /// </summary>
        private void AssertHistogramMode()
        {
            if (imageHistogramControl.Mode == ImageHistogramViewerMode.Mono)
            {
                colourAdjuster.Visibility = Visibility.Collapsed;
                return;
            }

            colourAdjuster.Visibility = Visibility.Visible;

            if (colourBalance == null)
            {
                return;
            }

            switch (imageHistogramControl.Mode)
            {
                case ImageHistogramViewerMode.Red:
                    colourAdjuster.Value = colourBalance.RedOffset;
                    break;
                case ImageHistogramViewerMode.Green:
                    colourAdjuster.Value = colourBalance.GreenOffset;
                    break;
                case ImageHistogramViewerMode.Blue:
                    colourAdjuster.Value = colourBalance.BlueOffset;
                    break;
            }
        }

        /// <summary>
        /// Reverse of AssertHistogramMode: the adjuster's value is written to the offset of the
        /// channel the current mode selects. Mono writes nothing.
        /// </summary>
        private void OnColourAdjusterValueUpdated(object sender, EventArgs e)
        {
            if (colourBalance == null)
            {
                return;
            }
            switch (imageHistogramControl.Mode)
            {
                case ImageHistogramViewerMode.Red:
                    colourBalance.RedOffset = colourAdjuster.Value;
                    break;
                case ImageHistogramViewerMode.Green:
                    colourBalance.GreenOffset = colourAdjuster.Value;
                    break;
                case ImageHistogramViewerMode.Blue:
                    colourBalance.BlueOffset = colourAdjuster.Value;
                    break;
            }
        }
        
        #endregion

        /// <summary>
        /// called when the mouse moves
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // With no image, the tooltip text is left as it was.
            if (Image == null)
            {
                return;
            }

            //if there's a problem with the histogram, probably because it's getting updated, then display a message
            if (histogram == null)
            {
                toolTipText.Text = "processing";
                return;
            }

            //if the histogram is empty, the do nothing
            if (histogram.Buckets.Length == 0)
            {
                return;
            }

            // The mouse X is converted to an axis value and then to a bucket index by integer
            // division. For example, axis value 1000 with BucketSize 256 gives index 3.
            var mousePos = e.GetPosition(graphCanvas);
            int xValue = (int)axisHelper.GetAxisX(mousePos.X);
            int index = xValue / histogram.BucketSize;

            //bound the index to an appropriate range
            if (index < 0)
            {
                xValue = 0;
                index = 0;
            }
            else if (index >= histogram.Buckets.Length)
            {
                xValue = ushort.MaxValue;
                index = histogram.Buckets.Length - 1;
            }

            int yValue = histogram.Buckets[index];
            toolTipText.Text = string.Format("{0}, {1}", xValue, yValue);

            // The tooltip is reopened on every move and closed again in OnMouseLeave.
            canvasToolTip.IsOpen = true;
        }

        /// <summary>
        /// called when the mouse enters the control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// called when the mouse leaves the control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Closes the tooltip that OnMouseMove opened.
            canvasToolTip.IsOpen = false;
        }

        #endregion


        #region PRIVATES

        #region Image setter and handlers

        /// <summary>
        /// sets the image / updates all required settings
        /// </summary>
        /// <param name="image"></param>
        private void SetImage(IImage image)
        {
            // The argument is not used; Redraw reads the Image property itself.
            AssertHistogram();
        }

        /// <summary>
        /// called when the image or one of its components is updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHistogramUpdated(object sender, EventArgs e)
        {
            // Rebuilds the plot through the same path as an image change.
            AssertHistogram();
        }

        #endregion


        #region Draw Histogram Data, and remove the previous

        /// <summary>
        /// handles the updating of the data when the histogram is updated
        /// </summary>
        private void AssertHistogram()
        {
            Redraw();
        }

        /// <summary>
        /// redraws the graph data
        /// </summary>
        private void Redraw()
        {
            // axisHelper is null until OnApplyTemplate runs, so any redraw requested earlier does
            // nothing.
            if (axisHelper == null)
            {
                return;
            }

            //clear old images from graph canvas
            UpdateGradientLine();
            // The gradient curve and ticks are redrawn first, then all four curves are emptied and
            // histogram is reset. An image that matches neither case below leaves histogram null,
            // and the tooltip then shows "processing".
            DrawTicks();

            monoLine.SetHistogram(null);
            redLine.SetHistogram(null);
            greenLine.SetHistogram(null);
            blueLine.SetHistogram(null);
            histogram = null;

            // if there's no image to display, there's nothing to draw
            if(this.Image == null)
            {
                return;
            }

            // The as-casts yield null when the mode and the concrete type disagree, and both draw
            // methods treat null as nothing to draw.
            switch (Image.Mode)
            {
                case ImageMode.Mono:
                    DrawMonoImage(Image as MonoImage);
                    break;
                case ImageMode.Colour:
                    DrawColourImage(Image as ColourImage);
                    break;
            }
        }

        /// <summary>
        /// draws a Mono image
        /// </summary>
        /// <param name="monoImage">the image to draw</param>
        private void DrawMonoImage(MonoImage monoImage)
        {
            //if the image isn't valid then exit
            if (monoImage == null)
            {
                return;
            }

            //get the histogram to use - if it's not set, then use the default (no margin at all)
            if (imageHistogramControl == null)
            {
                // Without a histogram control, 0.1 and false are passed. With one, the margin is
                // 0.1 or 0 depending on UseHistogramMargin, and IgnoreZero is taken from it.
                histogram = monoImage.DataProvider.CreateHistogram(0.1, false);
            }
            else if (imageHistogramControl.UseHistogramMargin)
            {
                histogram = monoImage.DataProvider.CreateHistogram(0.1, imageHistogramControl.IgnoreZero);
            }
            else
            {
                histogram = monoImage.DataProvider.CreateHistogram(0, imageHistogramControl.IgnoreZero);
            }

            // The Y range is scaled to the tallest bucket, so the highest peak reaches the top of
            // the graph.
            axisHelper.SetYValues(0, histogram.MaxBucketValue());
            gradientLineAxisHelper.SetYValues(0, 65535);

            monoLine.SetHistogram(histogram);
        }

        /// <summary>
        /// draws a Colour image
        /// </summary>
        /// <param name="colourImage">the image to draw</param>
        private void DrawColourImage(ColourImage colourImage)
        {
            // The image is stored in a field so AssertColourImage can rebuild the three channels
            // from it.
            this.colourImage = colourImage;
            AssertColourImage();
        }

        private void AssertColourImage()
        {
            if (colourImage == null)
            {
                return;
            }

            // The curves are cleared and the balance offsets and stretches applied before the new
            // histograms are attached.
            redLine.Clear();
            blueLine.Clear();
            greenLine.Clear();

            AssertColourBalance();

            // Colour channels always use margin 0.1 and false, regardless of the histogram
            // control's settings.
            var redHistogram = colourImage.Red.CreateHistogram(0.1, false);
            var greenHistogram = colourImage.Green.CreateHistogram(0.1, false);
            var blueHistogram = colourImage.Blue.CreateHistogram(0.1, false);

            // The tooltip reports counts from the blue channel.
            histogram = blueHistogram;

            double maxRed = redHistogram.MaxBucketValue();
            double maxGreen = greenHistogram.MaxBucketValue();
            double maxBlue = blueHistogram.MaxBucketValue();

            // All three channels share one Y scale so their heights can be compared; maxima of
            // 500, 800 and 300 give a range of 0..800.
            double y = Equation.Max(maxRed, maxGreen);
            y = Equation.Max(y, maxBlue);

            axisHelper.SetYValues(0, y);
            gradientLineAxisHelper.SetYValues(0, 65535);

            redLine.SetHistogram(redHistogram);
            blueLine.SetHistogram(blueHistogram);
            greenLine.SetHistogram(greenHistogram);
        }

        private void AssertColourBalance()
        {
            // A null redLine stands for "lines not built yet", because OnApplyTemplate creates all
            // four curves together.
            if (colourBalance == null || redLine == null)
            {
                return;
            }

            redLine.Offset = colourBalance.RedOffset;
            redLine.Stretch = colourBalance.RedStretch;
            blueLine.Offset = colourBalance.BlueOffset;
            blueLine.Stretch = colourBalance.BlueStretch;
            greenLine.Offset = colourBalance.GreenOffset;
            greenLine.Stretch = colourBalance.GreenStretch;
        }
        #endregion

        #region Axis Helper Methods

        /// <summary>
        /// Configures the axes with the axis types
        /// </summary>
        private void AssertAxes()
        {
            if (axisHelper == null)
            {
                return;
            }

            // Only the X axis type is copied to gradientLineAxisHelper; its Y scale is left as it
            // is.
            axisHelper.SetXAxisType(XAxisType);
            axisHelper.SetYAxisType(YAxisType);
            gradientLineAxisHelper.SetXAxisType(XAxisType);

            // The markers are refreshed so they re-map to the new scale before the histogram is
            // redrawn.
            blackLine.Refresh();
            whiteLine.Refresh();
            grayLine.Refresh();

            Redraw();
        }

        /// <summary>
        /// Configures the axes scales with the current min and max values
        /// </summary>
        private void AssertXAxes()
        {
            if (axisHelper == null)
            {
                return;
            }

            // Each curve keeps its own copy of the visible range, so all four are updated
            // alongside the helpers.
            monoLine.XMin = XMin;
            monoLine.XMax = XMax;

            redLine.XMin = XMin;
            redLine.XMax = XMax;

            greenLine.XMin = XMin;
            greenLine.XMax = XMax;

            blueLine.XMin = XMin;
            blueLine.XMax = XMax;

            axisHelper.SetXValues(XMin, XMax);
            gradientLineAxisHelper.SetXValues(XMin, XMax);

            // Only the outer bounds follow the new range; the inner bounds still come from the
            // other markers' positions.
            blackLine.BoundLow = (int)XMin;
            whiteLine.BoundHigh = (int)XMax - 1;

            AssertAxes();
        }

        /// <summary>
        /// Each bucket is plotted at its centre; with BucketSize 256, index 3 sits at 3*256 + 128 =
        /// 896. Centres rise with the index, so the first one past XMax ends the loop. If no bucket
        /// falls within XMin..XMax, the figure keeps its default start point and has no segments.
        /// The range is taken from the XMin/XMax properties, not from the helper passed in.
        /// </summary>
        private PathGeometry CreateGeometry(IHistogram histogram, AxisHelper axisHelper, double offset = 0)
        {
            var buckets = histogram.Buckets;
            int numBuckets = buckets.Length;
            int bucketSize = histogram.BucketSize;
            double halfBucketSize = 0.5 * bucketSize;

            var geometry = new PathGeometry();
            var figure = new PathFigure();

            bool first = true;
            for (int currentIndex = 0; currentIndex < numBuckets; ++currentIndex)
            {
                double axisX = currentIndex * bucketSize + halfBucketSize;
                if (axisX < XMin)
                {
                    continue;
                }
                if (axisX > XMax)
                {
                    break;
                }
                double axisY = buckets[currentIndex];
                var p = axisHelper.GetScreenPoint(axisX + offset, axisY);
                if (first)
                {
                    figure.StartPoint = p;
                    first = false;
                }
                else
                {
                    figure.Segments.Add(new LineSegment(p, true));
                }
            }
            geometry.Figures.Add(figure);

            return geometry;
        }




        #endregion

        /// <summary>
        /// gradient line of pixel stretcher
        /// </summary>
        private void UpdateGradientLine()
        {
            // The curve is drawn from the local stretcher copy, so nothing is drawn before
            // OnApplyTemplate.
            if (pixelStretcher == null)
            {
                return;
            }

            var blackPoint = (double)pixelStretcher.BlackPoint.Value;
            var whitePoint = (double)pixelStretcher.WhitePoint.Value;
            var grayPoint = (double)pixelStretcher.GrayPoint.Value;
            // range is the black-to-white distance, and grayOffset is derived from the gray
            // point's distance above black within that range; both feed
            // Equation.GetFractionOfPowerCurve below.
            var range = whitePoint - blackPoint;
            var grayOffset = Equation.CalculatePowerValue(grayPoint - blackPoint, range);


            var geometry = new PathGeometry();
            var figure = new PathFigure();

            // The curve runs from (black, 0) to (white, 65535) through 29 intermediate points, 31
            // points in all. At i = 15, fraction is 0.5 and yValue is 32767.5, while xValue comes
            // from the power-curve fraction.
            figure.StartPoint = gradientLineAxisHelper.GetScreenPoint(blackPoint, 0);
            int increments = 30;
            double inc = 1d / increments;
            for (int i = 1; i < increments; ++i)
            {
                double fraction = i * inc;
                
                double xValue = blackPoint + Equation.GetFractionOfPowerCurve(grayOffset, range, fraction);
                double yValue = 65535 * fraction;
                
                var p = gradientLineAxisHelper.GetScreenPoint(xValue, yValue);
                figure.Segments.Add(new LineSegment(p, true));
            }
            var lastPoint = gradientLineAxisHelper.GetScreenPoint(whitePoint, 65535);
            figure.Segments.Add(new LineSegment(lastPoint, true));
            
            geometry.Figures.Add(figure);
            
            gradientLine.Data = geometry;

        }

        private void DrawTicks()
        {
            // Ticks are rebuilt from scratch on every redraw.
            axisCanvas.Children.Clear();
            if (XAxisType == HistogramAxisType.LogHistAxisType)
            {
                // On a log axis, labels go at XMin, at each power of ten from 1 to 10000 that lies
                // above XMin, and at XMax. With XMin = 200, that means ticks at 1000 and 10000.
                AddTick(XMin, XMin.ToString(), false);
                for (int i = 0; i < 5; ++i)
                {
                    double tickValue = Math.Pow(10, i);
                    if (tickValue > XMin)
                    {
                        AddTick(tickValue, tickValue.ToString(), true);
                    }
                }
                AddTick(XMax, XMax.ToString(), false);
            }
            else
            {
                // On a linear axis, dashed ticks go at 10000 through 60000 labelled "i x 10000",
                // independent of XMin and XMax.
                AddTick(XMin, XMin.ToString(), false);
                for (int i = 1; i < 7; ++i)
                {
                    double value = i * 10000;
                    AddTick(value, string.Format("{0} x 10000", i), true);
                }
                AddTick(XMax, XMax.ToString(), false);
            }
        }

        private void AddTick(double value, string text, bool includeTickLine)
        {
            TextBlock block = new TextBlock();
            block.Text = text;
            block.Foreground = Brushes.Black;

            // The label is measured after being added so its DesiredSize can centre it on the tick
            // position.
            double left = axisHelper.GetScreenX(value);

            axisCanvas.Children.Add(block);
            block.Measure(new Size(double.MaxValue, double.MaxValue));
            Canvas.SetTop(block, 0);
            Canvas.SetLeft(block, left - 0.5 * block.DesiredSize.Width);

            if (includeTickLine)
            {
                Line line = new Line();
                line.Stroke = Brushes.LightGray;
                line.Opacity = 0.5;
                line.StrokeDashArray = new DoubleCollection { 1, 1 };
                line.X1 = left;
                line.X2 = left;
                line.Y1 = 0;
                // axisCanvas sits directly below graphCanvas, so a negative Y2 draws the tick
                // upward across the whole graph. Hit testing is off so clicks still reach the
                // graph.
                line.Y2 = -graphCanvas.ActualHeight;
                line.IsHitTestVisible = false;

                axisCanvas.Children.Add(line);
            }
        }

        /// <summary>
        /// called when the size of the control is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            //set the size of the graph area
            double xGap = 18;
            // Layout: 18 px margins left and right, a 10 px top margin, and a 7 px axis strip. For
            // a 400x200 fullCanvas this gives width 400-36 = 364 and height 200-20-7 = 173 before
            // the lower bounds are applied.
            double yGap = 7;

            double width = Equation.BoundLow(fullCanvas.ActualWidth - (xGap * 2), 1);
            double height = Equation.BoundLow(Equation.BoundLow(fullCanvas.ActualHeight - 20, 1) - yGap, 1);
            graphCanvas.Width = width;
            graphCanvas.Height = height;
            axisCanvas.Width = width;
            axisCanvas.Height = yGap;

            // reposition the canvases
            Canvas.SetLeft(graphCanvas, xGap);
            Canvas.SetLeft(axisCanvas, xGap);
            Canvas.SetTop(graphCanvas, 10);
            // The axis strip starts exactly at the graph's bottom edge, which the upward tick
            // lines in AddTick rely on.
            Canvas.SetTop(axisCanvas, 10 + graphCanvas.Height);


            // Both helpers get the new pixel size before the markers refresh and the curves
            // redraw, so everything is re-mapped at the same scale.
            axisHelper.SetWidthAndHeight(width, graphCanvas.Height);
            gradientLineAxisHelper.SetWidthAndHeight(width, graphCanvas.Height);

            

            blackLine.Refresh();
            whiteLine.Refresh();
            grayLine.Refresh();

            Redraw();
        }
        #endregion
    }
}
