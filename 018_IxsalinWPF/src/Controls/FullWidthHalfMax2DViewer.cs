/*
 * Draws a star's width profile as two filled ellipses, a wide red one and a narrower green one,
 * centred on dashed crosshairs inside a square canvas taken from the template. OnApplyTemplate
 * builds the shapes and hooks resizing, and both a new Data value and a resize lead to Redraw.
 * Redraw picks one pixels-per-unit scale that fits both axes, then SetHorizontal and SetVertical
 * size each ellipse and place it so the profile's Middle sits on the canvas centre. AssertSize
 * must set the centre fields before Redraw reads them, which is why OnApplyTemplate calls it last.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Ixsalin.Core;
using Ixsalin.Core.Graph;
using Ixsalin.Image;

namespace Ixsalin.WPF.Controls
{
    public class FullWidthHalfMax2DViewer : Control
    {
        #region Control Property
        /// <summary>
        /// Registered in the static constructor with OnDataChanged as its callback, so every new
        /// value triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty DataProperty;
        
        public IFWHM2D Data
        {
            get
            {
                return (IFWHM2D)GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
        #endregion

        #region Member Variables
        private Canvas mainCanvas;

        private double xCanvasCentre;
        private double yCanvasCentre;
        /// <summary>
        /// Pixels per data unit, shared by both axes so the ellipses keep their true proportions;
        /// Redraw sets it before SetHorizontal and SetVertical read it.
        /// </summary>
        private double scale;

        private Ellipse fullEllipse;
        private Ellipse halfEllipse;
        private Line verticalLine;
        private Line horizontalLine;
        #endregion

        #region DependancyPropertyChangedCallbacks
        private static void OnDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FullWidthHalfMax2DViewer viewer = obj as FullWidthHalfMax2DViewer;
            if (viewer != null)
            {
                viewer.AssertData();
            }
        }
        #endregion

        static FullWidthHalfMax2DViewer()
        {
            // Register attached property.
            DataProperty = DependencyProperty.RegisterAttached("Data", typeof(IFWHM2D), typeof(FullWidthHalfMax2DViewer),
                new FrameworkPropertyMetadata(null, OnDataChanged));

            // Override DependancyProperty metadata for this class.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FullWidthHalfMax2DViewer),
                new System.Windows.FrameworkPropertyMetadata(typeof(FullWidthHalfMax2DViewer)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mainCanvas = Template.FindName("MainCanvas", this) as Canvas;
            
            fullEllipse = new Ellipse();
            fullEllipse.Stroke = Brushes.Black;
            fullEllipse.StrokeThickness = 2;
            fullEllipse.Fill = Brushes.Red;

            halfEllipse = new Ellipse();
            halfEllipse.Stroke = Brushes.Black;
            halfEllipse.StrokeThickness = 2;
            halfEllipse.Fill = Brushes.Green;

            verticalLine = new Line();
            verticalLine.Stroke = Brushes.LightGray;
            verticalLine.StrokeThickness = 1;
            verticalLine.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });

            horizontalLine = new Line();
            horizontalLine.Stroke = Brushes.LightGray;
            horizontalLine.StrokeThickness = 1;
            horizontalLine.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });

            mainCanvas.Children.Add(fullEllipse);
            // Children added later are drawn on top, so the half ellipse covers the middle of the
            // full one and the crosshairs stay visible over both.
            mainCanvas.Children.Add(halfEllipse);
            mainCanvas.Children.Add(verticalLine);
            mainCanvas.Children.Add(horizontalLine);

            SizeChanged += OnSizeChanged;
            AssertSize();
        }

        private void AssertData()
        {
            if (fullEllipse == null)
            {
                return;
            }
            Redraw();
        }

        private void Redraw()
        {
            if (Data == null)
            {
                // Only the ellipses are hidden; the crosshairs stay visible with no data.
                fullEllipse.Visibility = Visibility.Hidden;
                halfEllipse.Visibility = Visibility.Hidden;
                return;
            }
            fullEllipse.Visibility = Visibility.Visible;
            halfEllipse.Visibility = Visibility.Visible;

            // The 2.1 divisor leaves room for an extent lying entirely on one side of the centre:
            // with width 210 and High minus Low of 10, the scale is 10, so the 100 pixel ellipse
            // still fits between the centre at 105 and the edge at 210.
            double xscale = mainCanvas.Width / (2.1 * (Data.Horizontal.High - Data.Horizontal.Low));
            double yscale = mainCanvas.Height / (2.1 * (Data.Vertical.High - Data.Vertical.Low));
            // The smaller scale is used so both axes fit; the same scale then applies to both
            // ellipses.
            scale = Equation.Min(xscale, yscale);

            SetHorizontal(Data.Horizontal);
            SetVertical(Data.Vertical);
        }

        private void SetHorizontal(IFWHM data)
        {
            SetHorizontal(halfEllipse, data.HalfLow, data.HalfHigh, data.Middle);
            SetHorizontal(fullEllipse, data.Low, data.High, data.Middle);
        }

        private void SetHorizontal(Ellipse ellipse, double low, double high, double mid)
        {
            ellipse.Width = scale * (high - low);
            // Offsetting by Middle minus Low puts Middle on the centre: centre 105, scale 10, Low
            // 2, Middle 5 and High 10 give left 75 and width 80, so the ellipse spans 75 to 155
            // with Middle at 105.
            Canvas.SetLeft(ellipse, xCanvasCentre - scale * (mid - low));
        }

        private void SetVertical(IFWHM data)
        {
            SetVertical(halfEllipse, data.HalfLow, data.HalfHigh, data.Middle);
            SetVertical(fullEllipse, data.Low, data.High, data.Middle);
        }

        private void SetVertical(Ellipse ellipse, double low, double high, double mid)
        {
            ellipse.Height = scale * (high - low);
            Canvas.SetTop(ellipse, yCanvasCentre - scale * (mid - low));
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssertSize();
        }

        private void AssertSize()
        {
            if (mainCanvas == null)
            {
                return;
            }

            // The canvas is kept square, sized to the control's shorter side.
            double xy = Equation.Min(ActualWidth, ActualHeight);
            mainCanvas.Width = xy;
            mainCanvas.Height = xy;

            xCanvasCentre = 0.5 * xy;
            yCanvasCentre = 0.5 * xy;

            // verticalLine is laid across the full width at the centre height, and horizontalLine
            // runs down the full height at the centre.
            verticalLine.X1 = 0;
            verticalLine.X2 = xy;
            verticalLine.Y1 = yCanvasCentre;
            verticalLine.Y2 = yCanvasCentre;

            horizontalLine.X1 = xCanvasCentre;
            horizontalLine.X2 = xCanvasCentre;
            horizontalLine.Y1 = 0;
            horizontalLine.Y2 = xy;

            // Redraw follows because the scale and centre depend on the new size.
            Redraw();
        }
    }
}
