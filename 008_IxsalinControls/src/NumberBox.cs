/*
 * A numeric input control that keeps Value between Min and Max and mirrors it into a templated
 * TextBox named textBox. Typing updates Value through TextChanged. Any change to Value, Min or Max
 * runs CheckValue, which clamps the value and writes it back to the text. The loop ends because a
 * dependency property raises no change callback when it is set to the value it already has.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixsalin.Controls
{
  public class NumberBox:Control
  {
    public static readonly DependencyProperty MinProperty = DependencyProperty.RegisterAttached("Min",
                                                                                                typeof(double),
                                                                                                typeof(NumberBox),
                                                                                                new FrameworkPropertyMetadata(0.0, OnMinChanged));
    public static readonly DependencyProperty MaxProperty = DependencyProperty.RegisterAttached("Max",
                                                                                             typeof(double),
                                                                                             typeof(NumberBox),
                                                                                             new FrameworkPropertyMetadata(100.0, OnMaxChanged));

    /// <summary>
    /// Binds two-way by default, so a plain binding from a view model receives typed values without
    /// Mode being set.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value",
                                                                                                 typeof(double),
                                                                                                 typeof(NumberBox),
                                                                                                 new FrameworkPropertyMetadata(0.0, OnValueChanged)
                                                                                                 {
                                                                                                     BindsTwoWayByDefault = true
                                                                                                 });

    TextBox textBox;

    static NumberBox()
      {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberBox),
                                               new FrameworkPropertyMetadata(typeof(NumberBox)));
      }


    public NumberBox()
      {
      }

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

    public double Value
      {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
      }

    static void OnMinChanged(DependencyObject obj,
                             DependencyPropertyChangedEventArgs args)
      {
      var numberBox = obj as NumberBox;
      if(numberBox!=null)
        numberBox.CheckValue();
      }

    static void OnMaxChanged(DependencyObject obj,
                             DependencyPropertyChangedEventArgs args)
      {
      var numberBox = obj as NumberBox;
      if (numberBox != null)
        numberBox.CheckValue();
      }

    static void OnValueChanged(DependencyObject obj,
                                DependencyPropertyChangedEventArgs args)
      {
      var numberBox = obj as NumberBox;
      if (numberBox != null)
        numberBox.CheckValue();
      }

    public override void OnApplyTemplate()
      {
      base.OnApplyTemplate();

      // find our components
      textBox = Template.FindName("textBox", this) as TextBox;

      // hook up the events
      textBox.PreviewTextInput += OnPreviewTextInput;
      textBox.TextChanged += OnTextBoxTextChanged;

      // Writes the current value into the box, clamped to Min and Max.
      CheckValue();
      }

    /// <summary>
    /// Lets a typed chunk through only when it parses as an integer, so digits pass while '.', '-'
    /// and letters are marked handled and never reach the box.
    /// </summary>
    void OnPreviewTextInput(object sender,
                            TextCompositionEventArgs e)
      {
      int result;
      if (Int32.TryParse(e.Text, out result))
      return;
      e.Handled = true;
      }

    /// <summary>
    /// An empty box is read as 0, so clearing the field sets Value to 0, or to Min after clamping
    /// when Min is above 0.
    /// </summary>
    void OnTextBoxTextChanged(object sender,
                              TextChangedEventArgs e)
      {
      string text = string.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;
      double parsed;
      if (Double.TryParse(text, out parsed))
        Value = parsed;
      }

    /// <summary>
    /// Example with Min 0 and Max 100: a Value of 150 calls SetValue(100), which sets Value and
    /// reruns this method. The second pass finds 100 in range, and SetValue(100) changes nothing,
    /// so no further callback fires.
    /// </summary>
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
    /// The control's own overload, distinct from DependencyObject.SetValue(property, value). It
    /// does nothing until the template has supplied textBox, so values set earlier are kept but
    /// neither clamped nor shown.
    /// </summary>
    void SetValue(double value)
      {
      if (textBox == null)
        return;
      Value = value;
      textBox.Text = Value.ToString();
      }

  }
}
