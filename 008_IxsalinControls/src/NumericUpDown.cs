/*
 * A spinner holding a Value between Min and Max, changed in steps of Increment by two repeat
 * buttons or the arrow keys, or typed directly. The template supplies upButton, downButton,
 * textBox and textBlock. AllowTypeValue chooses whether the editable TextBox or the read-only
 * TextBlock is shown, and SetValue keeps both showing the same text. Changes to Value, Min or Max
 * run CheckValue, which clamps and writes back; the recursion stops once Value is set to the value
 * it already has.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixsalin.Controls
{
  /// <summary>
  /// Interaction logic for NumericUpDown
  /// </summary>
  public class NumericUpDown:Control
  {
    #region Variables

    public static readonly DependencyProperty MinProperty = DependencyProperty.RegisterAttached("Min",
                                                                                                typeof(double),
                                                                                                typeof(NumericUpDown),
                                                                                                new FrameworkPropertyMetadata(0.0, OnMinChanged));
    public static readonly DependencyProperty MaxProperty = DependencyProperty.RegisterAttached("Max",
                                                                                             typeof(double),
                                                                                             typeof(NumericUpDown),
                                                                                             new FrameworkPropertyMetadata(100.0, OnMaxChanged));

    public static readonly DependencyProperty IncrementProperty = DependencyProperty.RegisterAttached("Increment",
                                                                                                      typeof(double),
                                                                                                      typeof(NumericUpDown),
                                                                                                      new FrameworkPropertyMetadata(1.0,OnIncrementChanged));

    /// <summary>
    /// Binds two-way by default, so a bound view model receives values from clicks, keys and
    /// typing.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value",
                                                                                                 typeof(double),
                                                                                                 typeof(NumericUpDown),
                                                                                                 new FrameworkPropertyMetadata(0.0, OnValueChanged)
                                                                                                 {
                                                                                                     BindsTwoWayByDefault = true
                                                                                                 });

    /// <summary>
    /// True by default, so the typed-entry TextBox is shown unless this is turned off.
    /// </summary>
    public static readonly DependencyProperty AllowTypeValueProperty = DependencyProperty.RegisterAttached("AllowTypeValue",
                                                                                                           typeof(bool),
                                                                                                           typeof(NumericUpDown),
                                                                                                           new FrameworkPropertyMetadata(true, OnAllowTypeValueChanged));

    /// <summary>
    /// The four template parts, looked up by name. OnApplyTemplate attaches handlers to them
    /// without null checks, so the template has to provide all four.
    /// </summary>
    RepeatButton upButton;
    RepeatButton downButton;
    TextBox textBox;
    TextBlock textBlock;
    #endregion

    #region Constructors

    static NumericUpDown()
      {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown),
                                               new FrameworkPropertyMetadata(typeof(NumericUpDown)));
      }

    public NumericUpDown()
      {

      }
    #endregion

    #region Properties

    public double Min
      {
      get { return (double)GetValue(MinProperty); }
      set { SetValue(MinProperty,value); }
      }

    public double Max
      {
      get { return (double)GetValue(MaxProperty); }
      set { SetValue(MaxProperty, value); }
      }

    public double Increment
      {
      get { return (double)GetValue(IncrementProperty); }
      set { SetValue(IncrementProperty, value); }
      }

    public double Value
      {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
      }

    public bool AllowTypeValue
      {
      get { return (bool)GetValue(AllowTypeValueProperty); }
      set { SetValue(AllowTypeValueProperty, value); }
      }
    #endregion

    #region Methods

    static void OnMinChanged(DependencyObject obj,
                             DependencyPropertyChangedEventArgs args)
      {
      var numericUpDown = obj as NumericUpDown;
      if(numericUpDown!=null)
      numericUpDown.CheckValue();
      }

    static void OnMaxChanged(DependencyObject obj,
                             DependencyPropertyChangedEventArgs args)
      {
      var numericUpDown = obj as NumericUpDown;
      if (numericUpDown != null)
        numericUpDown.CheckValue();
      }

    /// <summary>
    /// Increment is read on every step, so this callback has nothing to do; a new step size takes
    /// effect on the next press.
    /// </summary>
    static void OnIncrementChanged(DependencyObject obj,
                                   DependencyPropertyChangedEventArgs args)
      {
      }

    static void OnValueChanged(DependencyObject obj,
                                DependencyPropertyChangedEventArgs args)
      {
      var numericUpDown = obj as NumericUpDown;
      if (numericUpDown != null)
        numericUpDown.CheckValue();
      }

    static void OnAllowTypeValueChanged(DependencyObject obj,
                                         DependencyPropertyChangedEventArgs args)
      {
      var numericUpDown = obj as NumericUpDown;
      if (numericUpDown != null)
        numericUpDown.AssertAllowTypeValue();
      }

    public override void OnApplyTemplate()
      {
      base.OnApplyTemplate();

      // find our components
      upButton = Template.FindName("upButton", this) as RepeatButton;
      downButton = Template.FindName("downButton", this) as RepeatButton;
      textBox = Template.FindName("textBox", this) as TextBox;
      textBlock = Template.FindName("textBlock", this) as TextBlock;
      // hook up the events

      upButton.Click += OnUpButtonClick;
      downButton.Click += OnDownButtonClick;
      textBox.PreviewTextInput += OnPreviewTextInput;
      textBox.TextChanged += OnTextBoxTextChanged;


      // Handled on the control itself on key release, so arrow keys released while focus is
      // anywhere inside it still step the value.
      this.KeyUp-=OnKeyUp;
      this.KeyUp+=OnKeyUp;
      // Visibility is applied here because AllowTypeValue may have been set earlier, while
      // textBlock was still null and the change was ignored.
      AssertAllowTypeValue();
      CheckValue();
      }

    /// <summary>
    /// Down and Left step down, Up and Right step up, one step per key release. Holding a repeat
    /// button instead produces repeated clicks.
    /// </summary>
    void OnKeyUp(object sender,
                 KeyEventArgs e)
      {
      switch (e.Key)
        {
        case Key.Down:
        case Key.Left:
          DecrementValue();
          break;

        case Key.Up:
        case Key.Right:
          IncrementValue();
          break;
        }
      }

    void OnUpButtonClick(object sender,
                         RoutedEventArgs e)
      {
      IncrementValue();
      }

    /// <summary>
    /// Clamps to Max before setting: with Value 9.5, Increment 1 and Max 10 the result is 10, not
    /// 10.5.
    /// </summary>
    void IncrementValue()
      {
      double newValue = Value + Increment;
      if (newValue > Max)
        newValue = Max;
      SetValue(newValue);
      }

    void OnDownButtonClick(object sender,
                           RoutedEventArgs e)
      {
      DecrementValue();
      }

    /// <summary>
    /// Mirrors IncrementValue toward Min: with Value 0.5, Increment 1 and Min 0 the result is 0.
    /// </summary>
    void DecrementValue()
      {
      double newValue = Value - Increment;
      if (newValue < Min)
        newValue = Min;
      SetValue(newValue);
      }

    /// <summary>
    /// Accepts a chunk that parses as a double, or one ending in '.' while the box has no '.' yet,
    /// so only one decimal point can be typed. Everything else is marked handled and never reaches
    /// the box.
    /// </summary>
    void OnPreviewTextInput(object sender,
                            TextCompositionEventArgs e)
      {
      double result;
      if (Double.TryParse(e.Text, out result))
        return;
      if (e.Text.EndsWith("."))
      {
          if (!textBox.Text.Contains("."))
          return;
      }

      e.Handled = true;
      }

    /// <summary>
    /// Empty text counts as 0. The parsed number then goes through the same clamp as any other
    /// change to Value.
    /// </summary>
    void OnTextBoxTextChanged(object sender,
                              TextChangedEventArgs e)
      {
      string text = string.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;
      double parsed;
      if (Double.TryParse(text, out parsed))
        Value = parsed;
      }

    void CheckValue()
      {
      if (Value < Min)
        {
        SetValue(Min);
        return;
        }
      if (Value > Max)
        {
        SetValue(Max);
        return;
        }
      SetValue(Value);
      }

    /// <summary>
    /// Writes to textBox first and copies its text to textBlock, so both views agree whichever one
    /// is visible. Returns early while the template has not been applied.
    /// </summary>
    void SetValue(double value)
      {
      if (textBox == null)
        return;
      Value = value;
      textBox.Text = Value.ToString();
      textBlock.Text = textBox.Text;
      }

    /// <summary>
    /// Exactly one of the two views is visible: the TextBox when typing is allowed, otherwise the
    /// read-only TextBlock.
    /// </summary>
    void AssertAllowTypeValue()
      {
      if (textBlock == null)
        return;
      if(AllowTypeValue)
      {
      textBox.Visibility = Visibility.Visible;
      textBlock.Visibility = Visibility.Collapsed;
      }
      else
      {
      textBox.Visibility = Visibility.Collapsed;
      textBlock.Visibility = Visibility.Visible;
      }
      }
    #endregion

  }
}
