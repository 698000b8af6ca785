/*
 * Renders an InfoDisplayVM as a grid of rows inside the control's template: each item gets a
 * background panel, a title view in column 0 and a value view in column 2, all bound to that
 * item's own properties. AssertItems tears the grid down and rebuilds it whole whenever the
 * template is applied, the InfoDisplay property changes, or the view model raises Updated. The
 * template must contain a Grid named mainGrid and a ColumnDefinition named valueColumnDefinition.
 * Without them the control shows nothing and ValueColumnWidth has no effect, since both Assert
 * methods return early on null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixsalin.Core;
using Ixsalin.WPF;
using Ixsalin.WPF.Controls;

namespace Ixsalin.Controls
{
  public class InfoDisplayViewer:Control
  {
    #region Variables

    /// <summary>
    /// Registered with RegisterAttached but read through the instance wrapper; the change callback
    /// only acts when the target is an InfoDisplayViewer.
    /// </summary>
    public static readonly DependencyProperty InfoDisplayProperty = DependencyProperty.RegisterAttached("InfoDisplay",
                                                                                                        typeof(InfoDisplayVM),
                                                                                                        typeof(InfoDisplayViewer),
                                                                                                        new PropertyMetadata(OnInfoDisplayChanged));
    /// <summary>
    /// Defaults to one star, so the value column takes the remaining width unless a fixed or Auto
    /// length is set.
    /// </summary>
    public static readonly DependencyProperty ValueColumnWidthProperty = DependencyProperty.RegisterAttached("ValueColumnWidth",
                                                                                                              typeof(GridLength),
                                                                                                              typeof(InfoDisplayViewer),
                                                                                                              new FrameworkPropertyMetadata(new GridLength(1,
                                                                                                                                                           GridUnitType.Star),
                                                                                                                                            OnValueColumnWidthChanged));


    /// <summary>
    /// The view model this control is currently subscribed to, kept apart from the property value
    /// so the old handler can still be detached after the property has changed.
    /// </summary>
    InfoDisplayVM infoDisplay;
    Grid grid;
    ColumnDefinition valueColumnDefinition;
    #endregion

    #region Constructors

    static InfoDisplayViewer()
      {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(InfoDisplayViewer),
                                               new FrameworkPropertyMetadata(typeof(InfoDisplayViewer)));
      }
    #endregion

    #region Properties

    public InfoDisplayVM InfoDisplay
      {
      get { return (InfoDisplayVM)GetValue(InfoDisplayProperty); }
      set { SetValue(InfoDisplayProperty, value); }
      }

    public GridLength ValueColumnWidth
      {
      get { return (GridLength)GetValue(ValueColumnWidthProperty); }
      set { SetValue(ValueColumnWidthProperty, value); }
      }
    #endregion

    #region Methods

    static void OnInfoDisplayChanged(DependencyObject obj,
                                    DependencyPropertyChangedEventArgs args)
      {
      var infoDisplayViewer = obj as InfoDisplayViewer;
      if (infoDisplayViewer != null)
        infoDisplayViewer.SetInfoDisplay(infoDisplayViewer.InfoDisplay);
      }

    static void OnValueColumnWidthChanged(DependencyObject obj,
                                          DependencyPropertyChangedEventArgs args)
      {
      var infoDisplayViewer = obj as InfoDisplayViewer;
      if (infoDisplayViewer != null)
        infoDisplayViewer.AssertValueColumnWidth();
      }

    public override void OnApplyTemplate()
      {
      base.OnApplyTemplate();

      // Either part may come back null when the template lacks it; the Assert methods check for
      // that before touching them.
      grid = Template.FindName("mainGrid",this) as Grid;
      valueColumnDefinition = Template.FindName("valueColumnDefinition",this) as ColumnDefinition;

      // Applied here as well because ValueColumnWidth can be set before the template exists, while
      // valueColumnDefinition is still null.
      AssertValueColumnWidth();
      AssertItems();
      }


    /// <summary>
    /// Order matters: detach from the previous model before replacing the field, or its Updated
    /// event would keep rebuilding this grid. Passing null only clears the grid.
    /// </summary>
    void SetInfoDisplay(InfoDisplayVM value)
      {
      if(infoDisplay!=null)
        infoDisplay.Updated-=AssertItems;

      infoDisplay=value;

      if (infoDisplay != null)
        infoDisplay.Updated += AssertItems;

      AssertItems();
      }

    /// <summary>
    /// Rebuilds every row from scratch rather than diffing, so any item change costs a full
    /// rebuild. Clearing happens before the null check, so removing the model also empties the
    /// grid.
    /// </summary>
    void AssertItems()
      {
      if (grid == null)
        return;
      grid.Children.Clear();
      grid.RowDefinitions.Clear();

      if (infoDisplay == null)
        return;
      int row = 0;
      // Count is read once and the indexer supplies each item in order; row always equals i.
      int count = infoDisplay.Count;
      for (int i = 0; i < count; i++)
        {
        var item = infoDisplay[i];

        var rowDefinition = new RowDefinition();
        rowDefinition.Height = GridLength.Auto;
        grid.RowDefinitions.Add(rowDefinition);

        // Added before the title and value views so it sits beneath them in z-order. Spanning
        // three columns covers the title column, the middle column and the value column.
        var backgroundRect = new Grid();
        Grid.SetRow(backgroundRect,row);
        Grid.SetColumnSpan(backgroundRect,3);
        grid.Children.Add(backgroundRect);

        var backgroundBinding = new Binding();
        backgroundBinding.Source=item;
        backgroundBinding.Path = new PropertyPath("BackgroundColour");
        backgroundBinding.Converter = IxsalinColourConverterWPF.App;
        var backgroundBindingExpression=backgroundRect.SetBinding(Panel.BackgroundProperty,backgroundBinding);

        var titleView=new InfoDisplayItemTitleView();
        titleView.DataContext=item;
        Grid.SetColumn(titleView,0);
        Grid.SetRow(titleView, row);
        grid.Children.Add(titleView);
        var titleViewVisibilityBinding = new Binding();
        titleViewVisibilityBinding.Source = item;
        titleViewVisibilityBinding.Path=new PropertyPath("IsVisible");
        titleViewVisibilityBinding.Converter=new VisibilityConverter();
        var titleViewVisibilityBindingExpression=titleView.SetBinding(Control.VisibilityProperty,titleViewVisibilityBinding);
        var titleViewForegroundBinding = new Binding();
        titleViewForegroundBinding.Source = item;
        titleViewForegroundBinding.Path = new PropertyPath("TextColour");
        titleViewForegroundBinding.Converter = IxsalinColourConverterWPF.App;
        var titleViewForegroundBindingExpression=titleView.SetBinding(TextBlock.ForegroundProperty,titleViewForegroundBinding);

        var valueView = new InfoDisplayItemValueView();
        valueView.DataContext = item;
        valueView.HorizontalAlignment=HorizontalAlignment.Stretch;
        Grid.SetColumn(valueView,2);
        Grid.SetRow(valueView, row);
        grid.Children.Add(valueView);
        var valueViewVisibilityBinding = new Binding();
        valueViewVisibilityBinding.Source = item;
        // Bound to IsVisible, the same property as the title, so the title and value of a
        // row show or hide together.
        valueViewVisibilityBinding.Path = new PropertyPath("IsVisible");
        valueViewVisibilityBinding.Converter=new VisibilityConverter();
        var valueViewVisibilityBindingExpression=valueView.SetBinding(Control.VisibilityProperty,valueViewVisibilityBinding);
        var valueViewForegroundBinding = new Binding();
        valueViewForegroundBinding.Source = item;
        valueViewForegroundBinding.Path = new PropertyPath("TextColour");
        valueViewForegroundBinding.Converter = IxsalinColourConverterWPF.App;
        var valueViewForegroundBindingExpression=valueView.SetBinding(TextBlock.ForegroundProperty,valueViewForegroundBinding);
        // Only rows after the first get a 5-unit top gap; with three items the top margins are 0,
        // 5 and 5.
        if (row > 0)
          {
          titleView.Margin = new Thickness(0,5,0,0);
          valueView.Margin = new Thickness(0,5,0,0);
          }

        row++;
        }

      }

    void AssertValueColumnWidth()
      {
      if (valueColumnDefinition == null)
        return;
      valueColumnDefinition.Width = ValueColumnWidth;
      }




    #endregion
  }
}
