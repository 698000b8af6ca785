/*
 * Plots the lines of a graph as filled polygons on a canvas, with tick labels and dashed grid
 * lines for both axes. Setting the Graph property subscribes to that graph's Updated event and
 * rebuilds every polygon. Setting GraphParam only subscribes to its Updated event; the transforms
 * and axes are recomputed when that event fires or when the control is resized. AssertSize lays
 * out the holder and the two axis canvases. AssertGraphParam then maps data coordinates into the
 * holder with a scale-then-translate transform, redraws, and rebuilds the axes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixsalin.Core;
using Ixsalin.Core.Graph;
using Ixsalin.WPF;

namespace Dusk.WPF.Views {
    /// <summary>
    /// Interaction logic for DuskGraphViewer.xaml
    /// </summary>
    public partial class DuskGraphViewer : UserControl {

        private Canvas graphCanvas;
        private Canvas graphCanvasHolder;
        private Canvas xAxisCanvas;
        private Canvas yAxisCanvas;
        private IGraph graph;
        private IGraphParam graphParam;

        private TransformGroup transforms;
        private ScaleTransform scaleTransform;
        private TranslateTransform translateTransform;

        /// <summary>
        /// Multiplies each line's StrokeThickness, in data units. AssertGraphParam sets it to
        /// 1/scaleY so the band keeps the same pixel height at any zoom: with scaleY 4 and
        /// thickness 2, the half-height is 0.5 data units, which is 2 pixels on screen.
        /// </summary>
        private double strokeThicknessScale;

        /// <summary>
        /// Pairs a graph line with the polygon drawn for it; entries are keyed by line ID in
        /// graphLines and rebuilt on every Redraw.
        /// </summary>
        private class GraphLineInfo {
            public GraphLineInfo(IGraphLine graphLine, Polygon polygon) {
                this.GraphLine = graphLine;
                this.Polygon = polygon;
            }
            public IGraphLine GraphLine { get; private set; }
            public Polygon Polygon { get; private set; }
        }
        private Dictionary<int, GraphLineInfo> graphLines;

        public IGraph Graph {
            get { return (IGraph)GetValue(GraphProperty); }
            set { SetValue(GraphProperty, value); }
        }
        public static readonly DependencyProperty GraphProperty =
            DependencyProperty.RegisterAttached("Graph", typeof(IGraph), typeof(DuskGraphViewer),
            new PropertyMetadata(new PropertyChangedCallback(OnGraphChanged)));
        private static void OnGraphChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            DuskGraphViewer graphViewer = obj as DuskGraphViewer;
            if(graphViewer != null) {
                graphViewer.SetGraph(graphViewer.Graph);
            }
        }
        /// <summary>
        /// The old graph is unsubscribed before it is replaced, so its later updates no longer
        /// trigger redraws of this control.
        /// </summary>
        private void SetGraph(IGraph collection) {
            //Cleanup on the current collection first
            if(graph != null) {
                graph.Updated -= OnDataCollectionUpdated;
            }
            graph = collection;
            if(graph != null) {
                graph.Updated += OnDataCollectionUpdated;
            }
            Redraw();
        }
        private void OnDataCollectionUpdated(object sender, EventArgs e) {
            Redraw();
        }

        public IGraphParam GraphParam {
            get { return (IGraphParam)GetValue(GraphParamProperty); }
            set { SetValue(GraphParamProperty, value); }
        }
        public static readonly DependencyProperty GraphParamProperty =
            DependencyProperty.RegisterAttached("GraphParam", typeof(IGraphParam), typeof(DuskGraphViewer),
            new PropertyMetadata(new PropertyChangedCallback(OnGraphParamChanged)));
        private static void OnGraphParamChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            DuskGraphViewer graphViewer = obj as DuskGraphViewer;
            if(graphViewer != null) {
                graphViewer.SetGraphParam(graphViewer.GraphParam);
            }
        }

        //Constructor
        /// <summary>
        /// Component for plotting a Graph object (consisting of >=1 xy data sets)
        /// </summary>
        public DuskGraphViewer() {
            InitializeComponent();
            graphCanvas = this.GraphCanvas;
            graphCanvasHolder = this.GraphCanvasHolder;
            xAxisCanvas = this.XAxisCanvas;
            yAxisCanvas = this.YAxisCanvas;

            transforms = new TransformGroup();
            scaleTransform = new ScaleTransform();
            translateTransform = new TranslateTransform();
            transforms.Children.Add(scaleTransform);
            transforms.Children.Add(translateTransform);
            // Scale is applied before translate, so the translate offsets set in AssertGraphParam
            // are in screen pixels.
            graphCanvas.RenderTransform = transforms;

            strokeThicknessScale = 1;

            graphLines = new Dictionary<int, GraphLineInfo>();

            this.SizeChanged += OnSizeChanged;

            // Lays out the sub-canvases once so they have sizes before the first SizeChanged
            // event.
            this.AssertSize();
            this.Redraw();
        }

        /// <summary>
        /// Discards and rebuilds every polygon, because the stroke thickness is baked into the
        /// polygon points rather than set as a stroke.
        /// </summary>
        private void Redraw() {
            this.graphCanvas.Children.Clear();
            this.graphLines.Clear();

            if(this.graph == null) {
                return;
            }
            foreach(IGraphLine line in this.graph.Lines) {
                Polygon shape = new Polygon();

                shape.Fill = IxsalinColourConverterWPF.Convert(line.Colour);
                double t = this.strokeThicknessScale * line.StrokeThickness;
                PointCollection points = new PointCollection();
                IDataSet dataSet = line.Data;
                if(dataSet != null) {
					// Y is negated because canvas Y grows downward. Each point appends its upper
					// edge and prepends its lower edge, giving one closed outline. With t 0.5 and
					// points (0,1),(1,2), the result is (1,-1.5),(0,-0.5),(0,-1.5),(1,-2.5).
					foreach(IDataPoint p in dataSet.Data) {
						points.Add(new Point(p.X, -p.Y - t));
						points.Insert(0, new Point(p.X, -p.Y + t));
					}
				}

                shape.Points = points;
                this.graphCanvas.Children.Add(shape);

                // Dictionary.Add throws if two lines share an ID.
                this.graphLines.Add(line.ID, new GraphLineInfo(line, shape));
            }
        }


        //Graph param & Axis display
        private void SetGraphParam(IGraphParam param) {
            if(this.graphParam != null) {
                this.graphParam.Updated -= OnGraphParamUpdated;
            }
            this.graphParam = param;
            if(this.graphParam != null) {
                this.graphParam.Updated += OnGraphParamUpdated;
            }
        }
        private void OnGraphParamUpdated(object sender, EventArgs e) {
            this.AssertGraphParam();
        }
        /// <summary>
        /// After scaling, the translate maps XMin to 0 and YMax to 0, because Y was negated. With a
        /// holder width of 400, XMin 10 and XRange 100: scaleX is 4 and the offset is -40, so X 10
        /// lands at 0 and X 110 at 400.
        /// </summary>
        private void AssertGraphParam() {
            if(this.graphParam == null) {
                return;
            }
            double width = this.graphCanvasHolder.Width;
            double height = this.graphCanvasHolder.Height;
            double scaleX = width / this.graphParam.XRange();
            double scaleY = height / this.graphParam.YRange();

            this.scaleTransform.ScaleX = scaleX;
            this.scaleTransform.ScaleY = scaleY;
            this.translateTransform.X = -(scaleX * this.graphParam.XMin);
            this.translateTransform.Y = scaleY * this.graphParam.YMax;

            // The thickness scale changes with scaleY, so the polygons must be rebuilt before the
            // axes are drawn.
            this.strokeThicknessScale = 1.0 / scaleY;

            this.Redraw();

            this.AssertAxis();
        }

        private void AssertAxis() {
            //Remove old
            this.xAxisCanvas.Children.Clear();
            this.yAxisCanvas.Children.Clear();
            // Clearing the holder removes the old grid lines; graphCanvas is re-added first so the
            // new grid lines are drawn on top of it.
            this.graphCanvasHolder.Children.Clear();

            this.graphCanvasHolder.Children.Add(this.graphCanvas);
            if(this.graphParam == null) {
                return;
            }
            double xMin = this.graphParam.XMin;
            double xMax = this.graphParam.XMax;
            double xRange = xMax - xMin;
            int xOffset;
            int xIncrement;
            GetAxisValues(xRange, xMin, out xOffset, out xIncrement);
            // Ticks run from the first multiple of the increment that is at or above XMin, up to
            // but not including XMax. Each tick is placed by its fraction of the range across the
            // x-axis canvas width.
            for(double x = xOffset; x < xMax; x += xIncrement) {
                //find screen position
                double xScreen = this.xAxisCanvas.Width * ((x - this.graphParam.XMin) / xRange);
                //Add tick, and move on
                this.AddXTick(xScreen, x.ToString(), true);
            }


            double yMin = this.graphParam.YMin;
            double yMax = this.graphParam.YMax;
            double yRange = yMax - yMin;
            int yIncrement;
            int yOffset;
            GetAxisValues(yRange, yMin, out yOffset, out yIncrement);
            // The fraction is subtracted from the height so that YMin sits at the bottom of the
            // y-axis canvas and larger values rise.
            for(double y = yOffset; y < yMax; y += yIncrement) {
                //find screen position
                double yScreen = this.yAxisCanvas.Height - this.yAxisCanvas.Height * ((y - this.graphParam.YMin) / yRange);
                //Add tick, and move on
                this.AddYTick(yScreen, y.ToString(), true);
            }
        }

        /// <summary>
        /// Picks a tick step of the form mantissa × 10^exponent from roughly a fifth of the range,
        /// with the mantissa kept at least 1. The start is the smallest multiple of the step that
        /// is not below min. For step 50 and min -73, Floor(-1.46) gives -100, which is below min,
        /// so the start becomes -50. For min 100, the start stays 100.
        /// </summary>
        private static void GetAxisValues(double range, double min, out int start, out int increment) {
            //Want to end up with 5 increments, but different sizes increments
            //10^exponent *mantissa
            int xInc = Equation.ClosestInt(range / 5.0);
            if(xInc < 1) {
                xInc = 1;
            }
            int exponent = Equation.ClosestInt(Math.Log10(xInc));
            double pow10 = Math.Pow(10.0, exponent);
            int mantissa = Equation.ClosestInt(xInc / pow10);
            if(mantissa < 1) {
                mantissa = 1;
            }
            increment = (int)(pow10 * mantissa);
            start = (int)(increment * Math.Floor(min / increment));
            if(start < min) {
                start += increment;
            }
        }

        private void AddXTick(double xScreen, string text, bool includeTickLine) {
            //text

            TextBlock tb = new TextBlock();
            tb.Text = text;
            tb.Foreground = Brushes.Black;
            this.xAxisCanvas.Children.Add(tb);

            // Measuring with unbounded space fills DesiredSize before layout, so the label can be
            // centred on its tick.
            tb.Measure(new Size(Double.MaxValue, Double.MaxValue));
            Canvas.SetTop(tb, 0);
            Canvas.SetLeft(tb, xScreen - 0.5 * tb.DesiredSize.Width);

            if(includeTickLine) {
                //line
                var l = new Line();
                l.Stroke = System.Windows.Media.Brushes.LightGray;
                l.Opacity = 0.5;
                l.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });
                l.X1 = xScreen;
                l.X2 = xScreen;
                l.Y1 = 0;
                // The grid line is added to the holder and spans the control's full ActualHeight.
                l.Y2 = this.ActualHeight;
                this.graphCanvasHolder.Children.Add(l);
            }
        }

        private void AddYTick(double yScreen, string text, bool includeTickLine) {
            //text
            TextBlock tb = new TextBlock();
            tb.Text = text;
            tb.Foreground = Brushes.Black;
            this.yAxisCanvas.Children.Add(tb);

            tb.Measure(new Size(Double.MaxValue, Double.MaxValue));
            // The label is centred vertically on the tick, using the size just measured.
            Canvas.SetTop(tb, yScreen - 0.5 * tb.DesiredSize.Height);
            Canvas.SetLeft(tb, 0);

            if(includeTickLine) {
                //line
                var l = new Line();
                l.Stroke = System.Windows.Media.Brushes.LightGray;
                l.Opacity = 0.5;
                l.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });
                l.X1 = 0;
                // The horizontal grid line spans the control's full ActualWidth.
                l.X2 = this.ActualWidth;
                l.Y1 = yScreen;
                l.Y2 = yScreen;
                this.graphCanvasHolder.Children.Add(l);
            }
        }

        //Size
        private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
            // AssertSize must run first because AssertGraphParam computes its scales from the
            // holder's Width and Height.
            AssertSize();
            AssertGraphParam();
        }

        /// <summary>
        /// Reserves a 20-pixel strip on the left for y labels and another along the bottom for x
        /// labels; the holder fills the rest, clamped at 0. For a 300×200 control, the holder is
        /// 280×180 at (20,0), the x-axis canvas 280×20 at (20,180), and the y-axis canvas 20×180 at
        /// (0,0).
        /// </summary>
        private void AssertSize() {
            double sourceWidth = this.ActualWidth;
            double sourceHeight = this.ActualHeight;

            double xAxisVerticalOffset = 20;
            double yAxisHorizontalOffset = 20;

            double graphCanvasWidth = sourceWidth - yAxisHorizontalOffset;
            if(graphCanvasWidth < 0) {
                graphCanvasWidth = 0;
            }
            double graphCanvasHeight = sourceHeight - xAxisVerticalOffset;
            if(graphCanvasHeight < 0) {
                graphCanvasHeight = 0;
            }
            this.graphCanvasHolder.Width = graphCanvasWidth;
            this.graphCanvasHolder.Height = graphCanvasHeight;
            Canvas.SetLeft(this.graphCanvasHolder, yAxisHorizontalOffset);
            Canvas.SetTop(this.graphCanvasHolder, 0);

            //Currently these two just cover the entire axes - may want more control over them in future
            this.xAxisCanvas.Width = graphCanvasWidth;
            this.xAxisCanvas.Height = xAxisVerticalOffset;
            Canvas.SetLeft(this.xAxisCanvas, yAxisHorizontalOffset);
            Canvas.SetTop(this.xAxisCanvas, graphCanvasHeight);

            this.yAxisCanvas.Width = yAxisHorizontalOffset;
            this.yAxisCanvas.Height = graphCanvasHeight;
            Canvas.SetLeft(this.yAxisCanvas, 0);
            Canvas.SetTop(this.yAxisCanvas, 0);
        }
    }
}
