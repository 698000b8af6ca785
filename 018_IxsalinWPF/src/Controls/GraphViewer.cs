/*
 * Plots each line of an IGraph as a filled band on GraphCanvas, mapped from data units to pixels
 * by a scale-then-translate transform derived from the IGraphParam ranges. The template supplies
 * four canvases: a holder for the plot, an X axis strip below it and a Y axis strip to its left,
 * all laid out by AssertSize. Changes to Graph, GraphParam or YAxisPxWidth, their Updated events
 * and resizes all lead to Redraw or AssertGraphParam, and events raised on other threads are first
 * sent to the dispatcher thread. AssertGraphParam recomputes the transform, rebuilds the bands
 * with the new stroke scale, and then rebuilds the tick labels and dashed grid lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixsalin.Core;
using Ixsalin.Core.Graph;

namespace Ixsalin.WPF.Controls
{
    public class GraphViewer : Control
    {
        #region Dependency Properties
        public static readonly DependencyProperty GraphProperty;
        public static readonly DependencyProperty GraphParamProperty;
        public static readonly DependencyProperty YAxisPxWidthProperty;

        public IGraph Graph
        {
            get
            {
                return (IGraph)GetValue(GraphProperty);
            }
            set
            {
                SetValue(GraphProperty, value);
            }
        }

        public IGraphParam GraphParam
        {
            get
            {
                return (IGraphParam)GetValue(GraphParamProperty);
            }
            set
            {
                SetValue(GraphParamProperty, value);
            }
        }

        public double YAxisPxWidth
        {
            get
            {
                return (double)GetValue(YAxisPxWidthProperty);
            }
            set
            {
                SetValue(YAxisPxWidthProperty, value);
            }
        }
        #endregion

        #region Private Fields
        private Canvas graphCanvas;
        private Canvas graphCanvasHolder;
        private Canvas xAxisCanvas;
        private Canvas yAxisCanvas;

        /// <summary>
        /// Kept in a field so the Updated handler can be detached from the previous object when the
        /// property changes.
        /// </summary>
        private IGraph graph;
        private IGraphParam graphParam;

        private TransformGroup transforms;
        private ScaleTransform scaleTransform;
        private TranslateTransform translateTransform;

        /// <summary>
        /// Data units per vertical pixel, set to 1 divided by the Y scale, so that a line's
        /// StrokeThickness, which is in data units before the transform, comes out in pixels after
        /// it.
        /// </summary>
        private double strokeThicknessScale;
        private double yAxisPxWidth;

        /// <summary>
        /// Keyed by line ID; Dictionary.Add throws if two lines share an ID.
        /// </summary>
        private Dictionary<int, GraphLineInfo> graphLines;
        #endregion

        #region Dependancy Property Changed Callbacks
        private static void OnGraphChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            GraphViewer GraphViewer = obj as GraphViewer;
            if (GraphViewer != null)
            {
                GraphViewer.SetGraph(GraphViewer.Graph);
            }
        }

        private static void OnGraphParamChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            GraphViewer GraphViewer = obj as GraphViewer;
            if (GraphViewer != null)
            {
                GraphViewer.SetGraphParam(GraphViewer.GraphParam);
            }
        }

        private static void OnYAxisPxWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            GraphViewer GraphViewer = obj as GraphViewer;
            if (GraphViewer != null)
            {
                GraphViewer.SetYAxisPxWidth(GraphViewer.YAxisPxWidth);
            }
        }
        #endregion

        static GraphViewer()
        {
            // Register attached property.
            GraphProperty = DependencyProperty.RegisterAttached("Graph", typeof(IGraph), typeof(GraphViewer), 
                new PropertyMetadata(OnGraphChanged));

            GraphParamProperty = DependencyProperty.RegisterAttached("GraphParam", typeof(IGraphParam), typeof(GraphViewer), 
                new PropertyMetadata(OnGraphParamChanged));

            YAxisPxWidthProperty = DependencyProperty.RegisterAttached("YAxisPxWidth", typeof(double), typeof(GraphViewer), 
                new PropertyMetadata(20.0, OnYAxisPxWidthChanged));

            // Override DependancyProperty metadata for this class.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphViewer),
                new FrameworkPropertyMetadata(typeof(GraphViewer)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            graphCanvas = Template.FindName("GraphCanvas", this) as Canvas;
            graphCanvasHolder = Template.FindName("GraphCanvasHolder", this) as Canvas;
            xAxisCanvas = Template.FindName("XAxisCanvas", this) as Canvas;
            yAxisCanvas = Template.FindName("YAxisCanvas", this) as Canvas;

            transforms = new TransformGroup();
            scaleTransform = new ScaleTransform();
            translateTransform = new TranslateTransform();
            // The scale runs before the translation, so the translation offsets are in pixels.
            transforms.Children.Add(scaleTransform);
            transforms.Children.Add(translateTransform);
            graphCanvas.RenderTransform = transforms;

            strokeThicknessScale = 1.0;

            graphLines = new Dictionary<int, GraphLineInfo>();

            SizeChanged += OnSizeChanged;
            // AssertSize lays out the canvases, and Redraw draws a Graph that was set before the
            // template existed. The transform and the axes wait for the first SizeChanged, which
            // calls AssertGraphParam.
            AssertSize();
            Redraw();
        }

        private void SetGraph(IGraph collection)
        {
            if (graph != null)
            {
                graph.Updated -= OnDataCollectionUpdated;
            }
            graph = collection;
            if (graph != null)
            {
                graph.Updated += OnDataCollectionUpdated;
            }
            Redraw();
        }

        private void OnDataCollectionUpdated(object sender, EventArgs e)
        {
            // Updated may be raised on a worker thread; Invoke blocks that thread until the redraw
            // has finished on the UI thread.
            if (Thread.CurrentThread.ManagedThreadId != Dispatcher.Thread.ManagedThreadId)
            {
                Dispatcher.Invoke((Action)delegate()
                {
                    Redraw();
                });
                return;
            }
            Redraw();
        }

        private void Redraw()
        {
            if (graphCanvas == null || graphLines == null)
            {
                return;
            }
            // Every redraw rebuilds all the bands from scratch, so no shapes are left over from a
            // previous graph or scale.
            graphCanvas.Children.Clear();
            graphLines.Clear();
            if (graph == null)
            {
                return;
            }
            foreach (IGraphLine line in graph.Lines)
            {
                Polygon polygon = new Polygon();
                polygon.Fill = IxsalinColourConverterWPF.Convert(line.Colour);
                double scaledStrokeThickness = strokeThicknessScale * line.StrokeThickness;
                PointCollection pointCollection = new PointCollection();
                IDataSet set = line.Data;
                if (set != null)
                {
                    foreach (IDataPoint point in set.Data)
                    {
                        // Builds a closed outline: upper points are appended in data order and
                        // lower points are inserted at the front, so the lower edge runs back the
                        // other way. Points (0,1) and (1,2) with a thickness of 0.1 give (1,-1.9),
                        // (0,-0.9), (0,-1.1), (1,-2.1). Y is negated because canvas Y grows
                        // downward, and the band ends up twice StrokeThickness pixels tall.
                        pointCollection.Add(new System.Windows.Point(point.X, -point.Y - scaledStrokeThickness));
                        pointCollection.Insert(0, new System.Windows.Point(point.X, -point.Y + scaledStrokeThickness));
                    }
                }
                polygon.Points = pointCollection;
                graphCanvas.Children.Add(polygon);
                graphLines.Add(line.ID, new GraphLineInfo(line, polygon));
            }
        }

        private void SetYAxisPxWidth(double yAxisPxWidth)
        {
            this.yAxisPxWidth = yAxisPxWidth;
            AssertSize();
        }

        private void SetGraphParam(IGraphParam param)
        {
            if (graphParam != null)
            {
                graphParam.Updated -= OnGraphParamUpdated;
            }
            graphParam = param;
            if (graphParam != null)
            {
                graphParam.Updated += OnGraphParamUpdated;
            }
            AssertGraphParam();
        }

        private void OnGraphParamUpdated(object sender, EventArgs e)
        {
            if (Thread.CurrentThread.ManagedThreadId != Dispatcher.Thread.ManagedThreadId)
            {
                Dispatcher.Invoke((Action)delegate()
                {
                    AssertGraphParam();
                });
                return;
            }
            AssertGraphParam();
        }

        private void AssertGraphParam()
        {
            if (graphParam == null || graphCanvasHolder == null)
            {
                return;
            }
            // Reads the sizes that AssertSize assigns, which is why OnSizeChanged calls AssertSize
            // first.
            double widthPixels = graphCanvasHolder.Width;
            double heightPixels = graphCanvasHolder.Height;
            double xScale = widthPixels / graphParam.XRange();
            double yScale = heightPixels / graphParam.YRange();
            scaleTransform.ScaleX = xScale;
            scaleTransform.ScaleY = yScale;
            // With XMin 100, an X range of 50 and a width of 500, xScale is 10 and the shift is
            // -1000, so X 100 lands on pixel 0. Because Y is negated, YMax maps to the top and
            // YMin to the bottom of the holder.
            translateTransform.X = -(xScale * graphParam.XMin);
            translateTransform.Y = yScale * graphParam.YMax;
            strokeThicknessScale = 1.0 / yScale;

            Redraw();
            AssertAxis();
        }

        private void AssertAxis()
        {
            xAxisCanvas.Children.Clear();
            yAxisCanvas.Children.Clear();
            // The holder is cleared to drop the old grid lines, and the plot canvas is added back
            // first, so the new grid lines are drawn over the data.
            graphCanvasHolder.Children.Clear();
            graphCanvasHolder.Children.Add(graphCanvas);
            if (graphParam == null)
            {
                return;
            }
            int start, increment;
            double xMin = graphParam.XMin;
            double xMax = graphParam.XMax;
            double xRange = xMax - xMin;
            GetAxisValues(xRange, xMin, out start, out increment);
            // Ticks run from start up to, but not including, the maximum.
            for (double xGraph = start; xGraph < xMax; xGraph += increment)
            {
                // The X strip has the same width as the plot, so the labels line up with the data.
                double xScreen = xAxisCanvas.Width * ((xGraph - graphParam.XMin) / xRange);
                AddXTick(xScreen, xGraph.ToString(), true);
            }

            double yMin = graphParam.YMin;
            double yMax = graphParam.YMax;
            double yRange = yMax - yMin;
            GetAxisValues(yRange, yMin, out start, out increment);
            for (double yGraph = start; yGraph < yMax; yGraph += increment)
            {
                // The Y position is flipped because screen Y grows downward.
                double yScreen = yAxisCanvas.Height - yAxisCanvas.Height * ((yGraph - graphParam.YMin) / yRange);
                AddYTick(yScreen, yGraph.ToString(), true);
            }
        }

        /// <summary>
        /// Aims at about five ticks: the range divided by five gives a power of ten from its
        /// logarithm, and the increment is that power times a whole multiple. Both values are
        /// integers and the increment is at least 1, so the labels are always whole numbers.
        /// </summary>
        private static void GetAxisValues(double range, double min, out int start, out int increment)
        {
            int rangeWholeNumber = Equation.ClosestInt(range / 5.0);
            int log10Range = Equation.ClosestInt(Math.Log10(rangeWholeNumber));
            double log10RangePow = Math.Pow(10, log10Range);
            int rangeNearestLog10 = Equation.ClosestInt(rangeWholeNumber / log10RangePow);
            if (rangeNearestLog10 < 1)
            {
                rangeNearestLog10 = 1;
            }
            increment = (int)(log10RangePow * rangeNearestLog10);
            if (increment < 1)
            {
                increment = 1;
            }

            start = increment * (int)(min / increment);
            // When the truncated start falls below the minimum it moves up one increment, so the
            // first tick never lies left of or below the visible range.
            if (start < min)
            {
                start += increment;
            }
        }

        private void AddXTick(double xScreen, string text, bool includeTickLine)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.Foreground = Brushes.Black;
            xAxisCanvas.Children.Add(textBlock);
            // Measuring with unbounded space gives the text's natural size, which is then used to
            // centre the label on its tick.
            textBlock.Measure(new Size(double.MaxValue, double.MaxValue));
            Canvas.SetTop(textBlock, 0);
            Canvas.SetLeft(textBlock, xScreen - 0.5 * textBlock.DesiredSize.Width);

            if (includeTickLine)
            {
                Line line = new Line();
                line.Stroke = Brushes.LightGray;
                line.Opacity = 0.5;
                line.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });
                line.X1 = xScreen;
                line.X2 = xScreen;
                line.Y1 = 0;
                // The grid line is drawn in holder coordinates and spans the whole control's
                // height.
                line.Y2 = this.ActualHeight;
                graphCanvasHolder.Children.Add(line);
            }
        }

        private void AddYTick(double yScreen, string text, bool includeTickLine)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.Foreground = Brushes.Black;
            yAxisCanvas.Children.Add(textBlock);
            textBlock.Measure(new Size(double.MaxValue, double.MaxValue));
            Canvas.SetTop(textBlock, yScreen - 0.5 * textBlock.DesiredSize.Height);
            Canvas.SetLeft(textBlock, 0);

            if (includeTickLine)
            {
                Line line = new Line();
                line.Stroke = Brushes.LightGray;
                line.Opacity = 0.5;
                line.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });
                line.X1 = 0;
                line.X2 = this.ActualWidth;
                line.Y1 = yScreen;
                line.Y2 = yScreen;
                graphCanvasHolder.Children.Add(line);
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssertSize();
            AssertGraphParam();
        }

        private void AssertSize()
        {
            if (graphCanvasHolder == null)
            {
                return;
            }
            double width = ActualWidth;
            double height = ActualHeight;

            // The X axis strip has a fixed height of 20 pixels.
            double xAxisHeight = 20.0;
            double yAxisWidth = YAxisPxWidth;

            double viewWidth = width - yAxisWidth;
            // Clamped to zero when the control is smaller than the axis strips.
            if (viewWidth < 0)
            {
                viewWidth = 0;
            }

            double viewHeight = height - xAxisHeight;
            if (viewHeight < 0)
            {
                viewHeight = 0;
            }

            graphCanvasHolder.Width = viewWidth;
            graphCanvasHolder.Height = viewHeight;
            Canvas.SetLeft(graphCanvasHolder, yAxisWidth);
            Canvas.SetTop(graphCanvasHolder, 0.0);

            xAxisCanvas.Width = viewWidth;
            xAxisCanvas.Height = xAxisHeight;
            Canvas.SetLeft(xAxisCanvas, yAxisWidth);
            Canvas.SetTop(xAxisCanvas, viewHeight);

            yAxisCanvas.Width = yAxisWidth;
            yAxisCanvas.Height = viewHeight;
            Canvas.SetLeft(yAxisCanvas, 0.0);
            Canvas.SetTop(yAxisCanvas, 0.0);
        }

        /// <summary>
        /// Pairs each graph line with the polygon drawn for it.
        /// </summary>
        private class GraphLineInfo
        {
            public GraphLineInfo(IGraphLine graphLine, Polygon polygon)
            {
                GraphLine = graphLine;
                Polygon = polygon;
            }

            public IGraphLine GraphLine
            {
                get;
                private set;
            }

            public Polygon Polygon
            {
                get;
                private set;
            }
        }
    }
}
