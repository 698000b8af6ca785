using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Ixsalin.Core;

namespace Ixsalin.Controls
{
  /// <summary>
  /// Displays two to dimensional FWHM as concentric ellipses with center.
  /// Half Maximum is drawn with first (inner) ellipse
  /// Full Width is drawn with next (outer) ellipse
  /// </summary>
  public class FullWidthHalfMax2DViewer : Control
  {
    /// <summary>
    /// Data can be {set} at any time
    /// </summary>
    public static readonly DependencyProperty DataProperty = DependencyProperty.RegisterAttached("Data", typeof(Result2D), typeof(FullWidthHalfMax2DViewer),
      new FrameworkPropertyMetadata(null, OnDataChanged));

    static FullWidthHalfMax2DViewer()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FullWidthHalfMax2DViewer),
        new FrameworkPropertyMetadata(typeof(FullWidthHalfMax2DViewer)));
    }

#pragma warning disable 169

    //Controls defined in the template
    private Canvas mainCanvas;
    private double xCanvasCentre;
    private double yCanvasCentre;
    private double scale;

    // Curves Drawn by Class
    private Ellipse fullEllipse;
    private Ellipse halfEllipse;
    private Line verticalLine;
    private Line horizontalLine;

#pragma warning restore 169

    /// <summary>
    /// Initializes a new instance of the <see cref="FullWidthHalfMax2DViewer"/> class.
    /// </summary>
    public FullWidthHalfMax2DViewer()
    {
    }

    /// <summary>
    /// Sets the data.
    /// Intention is that Data is <i>set</> at any time rather than being bound.
    /// </summary>
    /// <value>The data.</value>
    public Result2D Data
    {
      set { this.SetValue(DataProperty, value); }
      get { return (Result2D)(this.GetValue(DataProperty)); }
    }

    /// <summary>
    /// Uses a set (rather than being bound)
    /// </summary>
    /// <param name="obj">The obj.</param>
    /// <param name="args">The args.</param>
    private static void OnDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      FullWidthHalfMax2DViewer viewer = obj as FullWidthHalfMax2DViewer;
      if (viewer != null)
      {
        viewer.AssertData();
      }
    }


    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // Controls defined in Template
      mainCanvas = this.Template.FindName("MainCanvas", this) as Canvas;

      // Controls defined in this Class
      fullEllipse = new Ellipse();
      fullEllipse.Stroke = Brushes.Black;
      fullEllipse.StrokeThickness = 2.0;
      fullEllipse.Fill = Brushes.Red;

      halfEllipse = new Ellipse();
      halfEllipse.Stroke = Brushes.Black;
      halfEllipse.StrokeThickness = 2.0;
      halfEllipse.Fill = Brushes.Green;

      verticalLine = new Line();
      verticalLine.Stroke = Brushes.LightGray;
      verticalLine.StrokeThickness = 1.0;
      verticalLine.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });

      horizontalLine = new Line();
      horizontalLine.Stroke = Brushes.LightGray;
      horizontalLine.StrokeThickness = 1.0;
      horizontalLine.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });

      mainCanvas.Children.Add(fullEllipse);
      mainCanvas.Children.Add(halfEllipse);
      mainCanvas.Children.Add(verticalLine);
      mainCanvas.Children.Add(horizontalLine);

      this.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);

      AssertSize();
    }

    private void AssertData()
    {
      Redraw();
    }

    private void Redraw()
    {
      if (fullEllipse == null || halfEllipse == null)
      {
        return;
      }
      if (Data == null)
      {
        fullEllipse.Visibility = Visibility.Collapsed;
        halfEllipse.Visibility = Visibility.Collapsed;
        return;
      }
      fullEllipse.Visibility = Visibility.Visible;
      halfEllipse.Visibility = Visibility.Visible;

      double scaleHorizontal = mainCanvas.Width / (2.1 * (Data.Horizontal.High - Data.Horizontal.Low));
      double scaleVertical = mainCanvas.Height / (2.1 * (Data.Vertical.High - Data.Vertical.Low));
      scale = Equation.Min(scaleHorizontal, scaleVertical);

      SetHorizontal(Data.Horizontal);
      SetVertical(Data.Vertical);
    }

    private void SetHorizontal(Result1D data)
    {
      SetHorizontal(halfEllipse, data.HalfLow, data.HalfHigh, data.Middle);
      SetHorizontal(fullEllipse, data.Low, data.High, data.Middle);
    }

    private void SetHorizontal(Ellipse ellipse, double low, double high, double mid)
    {
      ellipse.Width = scale * (high - low);
      Canvas.SetLeft(ellipse, xCanvasCentre - scale * (mid - low));
    }

    private void SetVertical(Result1D data)
    {
      SetVertical(halfEllipse, data.HalfLow, data.HalfHigh, data.Middle);
      SetVertical(fullEllipse, data.Low, data.High, data.Middle);
    }

    private void SetVertical(Ellipse ellipse, double low, double high, double mid)
    {
      ellipse.Height = scale * (high - low);
      Canvas.SetTop(ellipse, yCanvasCentre - scale * (mid - low));
    }

    void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      AssertSize();
    }

    private void AssertSize()
    {
      if (mainCanvas == null)
      {
        return;
      }

      double size = Equation.Min(this.ActualWidth, this.ActualHeight);
      mainCanvas.Width = size;
      mainCanvas.Height = size;

      // Centre is always in the middle of the mainCanvas
      xCanvasCentre = 0.5 * size;
      yCanvasCentre = xCanvasCentre;

      // Horizontal & Vertical Lines
      verticalLine.X1 = 0; verticalLine.X2 = size; verticalLine.Y1 = yCanvasCentre; verticalLine.Y2 = yCanvasCentre;
      horizontalLine.X1 = xCanvasCentre; horizontalLine.X2 = xCanvasCentre; horizontalLine.Y1 = 0; horizontalLine.Y2 = size;
      Redraw();
    }
  }
}
