/*
 * Implements a numeric up/down control that shows and edits the value held by an
 * IRangeValueControl. OnApplyTemplate finds the four template parts and wires their events. When
 * the RangeValueControl property changes, the control moves its subscription to the new object's
 * Updated event. Every update runs Assert, which sets whether each button is enabled and writes
 * the formatted value into both the text box and the text block. Typed text flows back through
 * OnTextBoxTextChanged into Value, while the buttons and arrow keys call GoForward or GoBack.
 * Assert and the text-change handler share the isUpdating flag, so text written by Assert is not
 * parsed back into Value.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixsalin.WPF.Controls
{
	public class RangeControl : Control
	{
		/// <summary>
		/// Identifies the <see cref="RangeValueControlProperty" />
		/// </summary>
		public static readonly DependencyProperty RangeValueControlProperty = DependencyProperty.RegisterAttached
		(
			"RangeValueControl",
			typeof( IRangeValueControl ),
			typeof( RangeControl ),
			new FrameworkPropertyMetadata( null, OnRangeValueControlChanged )
		);

		/// <summary>
		/// True shows the editable text box and false shows the read-only text block instead; see
		/// AssertAllowTypeValue.
		/// </summary>
		public static readonly DependencyProperty AllowTypeValueProperty = DependencyProperty.RegisterAttached
		(
			"AllowTypeValue",
			typeof( bool ),
			typeof( RangeControl ),
			new FrameworkPropertyMetadata( true, OnAllowTypeValueChanged )
		);

		/// <summary>
		/// Chooses how Assert formats the value, and a change reformats the text at once.
		/// </summary>
		public static readonly DependencyProperty DisplayTypeProperty = DependencyProperty.RegisterAttached
		(
			"DisplayType",
			typeof( RangeControlValueDisplayType ),
			typeof( RangeControl ),
			new FrameworkPropertyMetadata( RangeControlValueDisplayType.Raw, OnDisplayTypeChanged )
		);

		/// <summary>
		/// OnKeyUp reads this on each key release, so it needs no change callback.
		/// </summary>
		public static readonly DependencyProperty AllowKeyboardControlProperty = DependencyProperty.RegisterAttached
		(
			"AllowKeyboardControl",
			typeof( bool ),
			typeof( RangeControl ),
			new PropertyMetadata( true )
		);
			
		/// <summary>
		/// A cached copy of RangeValueControl, kept so the Updated handler can be detached from the
		/// previous object when the property changes.
		/// </summary>
		private Ixsalin.Core.IRangeValueControl rangeValueControl;
		private RepeatButton upButton;
		private RepeatButton downButton;
		private TextBox textBox;
		private TextBlock textBlock;
		/// <summary>
		/// True only while Assert writes text, so OnTextBoxTextChanged skips parsing its own
		/// output.
		/// </summary>
		private bool isUpdating;

		static RangeControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata( typeof( RangeControl ), new FrameworkPropertyMetadata( typeof( RangeControl ) ) );
		}

		public RangeControl()
		{
		}

		public Ixsalin.Core.IRangeValueControl RangeValueControl
		{
			get { return (Ixsalin.Core.IRangeValueControl)GetValue( RangeValueControlProperty ); }
			set { SetValue( RangeValueControlProperty, value ); }
		}

		public bool AllowTypeValue
		{
			get { return (bool)GetValue( AllowTypeValueProperty ); }
			set { SetValue( AllowTypeValueProperty, value ); }
		}

		/// <summary>
		/// Display type
		/// </summary>
		public RangeControlValueDisplayType DisplayType
		{
			get { return (RangeControlValueDisplayType)GetValue( DisplayTypeProperty ); }
			set { SetValue( DisplayTypeProperty, value ); }
		}

		/// <summary>
		/// Allow keyboard control
		/// </summary>
		public bool AllowKeyboardControl
		{
			get { return (bool)GetValue( AllowKeyboardControlProperty ); }
			set { SetValue( AllowKeyboardControlProperty, value ); }
		}

		private static void OnRangeValueControlChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			var c = obj as RangeControl;
			if( null != c )
			{
				c.AssertRangeValueControl();
			}
		}

		private static void OnAllowTypeValueChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			var c = obj as RangeControl;
			if( null != c )
			{
				c.AssertAllowTypeValue();
			}
		}

		private static void OnDisplayTypeChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			var c = obj as RangeControl;
			if( null != c )
			{
				c.AssertDisplayType();
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			isUpdating = false;

			// The parts must be found before the Assert calls below, which return early or use
			// these fields.
			upButton = Template.FindName( "PART_UpButton", this ) as RepeatButton;
			downButton = Template.FindName( "PART_DownButton", this ) as RepeatButton;
			textBox = Template.FindName( "PART_TextBox", this ) as TextBox;
			textBlock = Template.FindName( "PART_TextBlock", this ) as TextBlock;

			upButton.Click += OnUpButtonClick;
			downButton.Click += OnDownButtonClick;
			textBox.PreviewTextInput += OnPreviewTextInput;
			textBox.TextChanged += OnTextBoxTextChanged;
			this.KeyUp -= OnKeyUp;
			this.KeyUp += OnKeyUp;

			IsEnabledChanged -= OnRangeControlIsEnabledChanged;
			IsEnabledChanged += OnRangeControlIsEnabledChanged;

			// These run again here because Assert ignored any RangeValueControl or DisplayType set
			// before the template existed, through its upButton check.
			AssertAllowTypeValue();
			Assert();
			AssertIsEnabled();
		}

		private void OnKeyUp( object sender, KeyEventArgs e )
		{
			if( null == rangeValueControl )
			{
				return;
			}

			if( !AllowKeyboardControl )
			{
				return;
			}

			// Left and Down step back, Right and Up step forward, and any other key is ignored.
			switch( e.Key )
			{
				case Key.Down:
				case Key.Left:
					{
						rangeValueControl.GoBack();
						break;
					}
				case Key.Up:
				case Key.Right:
					{
						rangeValueControl.GoForward();
						break;
					}
			}
		}

		private void OnUpButtonClick( object sender, RoutedEventArgs e )
		{
			if( null == rangeValueControl )
			{
				return;
			}

			rangeValueControl.GoForward();
		}

		private void OnDownButtonClick( object sender, RoutedEventArgs e )
		{
			if( null == rangeValueControl )
			{
				return;
			}

			rangeValueControl.GoBack();
		}

		/// <summary>
		/// Filters each typed chunk. A parseable number, a '.' when the box has none yet, or text
		/// starting with '-' passes, and anything else is swallowed by setting Handled. For
		/// example, typing '.' into '1.5' is rejected, while typing '.' into '15' is accepted.
		/// </summary>
		private void OnPreviewTextInput( object sender, TextCompositionEventArgs e )
		{
			//all if, if OK, return, else check the next time
			double parsed;
			if( double.TryParse( e.Text, out parsed ) )
			{
				return;
			}
			if( e.Text.EndsWith( "." ) )
			{
				//allow decimal point, but only once
				if( !textBox.Text.Contains( "." ) )
				{
					return;
				}
			}
			if( e.Text.StartsWith( "-" ) )
			{
				return;
			}
			//not satisfy the condition, mark as to treat as handled
			e.Handled = true;
		}

		private void OnTextBoxTextChanged( object sender, TextChangedEventArgs e )
		{
			if( null == rangeValueControl || isUpdating )
			{
				return;
			}

			// An emptied box counts as 0, so clearing the text sets Value to 0.
			string text = String.IsNullOrEmpty( textBox.Text ) ? "0" : textBox.Text;
			// A lone minus is left pending, so the user can go on typing a negative number without
			// Value changing.
			if( "-" == text )
			{
				return;
			}
			double value;
			// Unparseable text leaves Value unchanged.
			if( !double.TryParse( text, out value ) )
			{
				return;
			}
			rangeValueControl.Value = value;
		}

		private void SetValue( double value )
		{
			if( null == textBox )
			{
				return;
			}

			if( null == rangeValueControl )
			{
				return;
			}

			rangeValueControl.Value = value;
			textBox.Text = value.ToString();
			textBlock.Text = textBox.Text;
		}

		private void AssertAllowTypeValue()
		{
			if( null == textBlock )
			{
				return;
			}

			if( AllowTypeValue )
			{
				textBox.Visibility = Visibility.Visible;
				textBlock.Visibility = Visibility.Hidden;
			}
			else
			{
				textBox.Visibility = Visibility.Hidden;
				textBlock.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Detaches from the old object before attaching to the new one, so a replaced value source
		/// no longer refreshes this control, then refreshes once for the new one.
		/// </summary>
		private void AssertRangeValueControl()
		{
			if( null != rangeValueControl )
			{
				rangeValueControl.Updated -= Assert;
			}

			rangeValueControl = RangeValueControl;

			if( null != rangeValueControl )
			{
				rangeValueControl.Updated += Assert;
			}

			Assert();
		}

		private void Assert()
		{
			// Before OnApplyTemplate there are no parts to update.
			if( null == upButton )
			{
				return;
			}

			// With no value source, both buttons are disabled and the text is cleared.
			if( null == rangeValueControl )
			{
				upButton.IsEnabled = false;
				downButton.IsEnabled = false;
				textBox.Text = "";
				textBlock.Text = "";
				return;
			}

			upButton.IsEnabled = rangeValueControl.CanGoForward;
			downButton.IsEnabled = rangeValueControl.CanGoBack;

			var val = rangeValueControl.Value;

			var txt = string.Empty;
			// For 3.14159, Raw shows the full double, Int shows the result of Equation.ClosestInt,
			// OneDP shows '3.1', TwoDP '3.14' and ThreeDecimalPlaces '3.142'; the other types show it raw.
			switch( DisplayType )
			{
				case RangeControlValueDisplayType.ThreeDecimalPlaces:
					{
						txt = String.Format( "{0:F3}", val );
						break;
					}
				default:
				case RangeControlValueDisplayType.Raw:
					{
						txt = val.ToString();
						break;
					}
				case RangeControlValueDisplayType.Int:
					{
						txt = Equation.ClosestInt( val ).ToString();
						break;
					}
				case RangeControlValueDisplayType.OneDP:
					{
						txt = String.Format( "{0:F1}", val );
						break;
					}
				case RangeControlValueDisplayType.TwoDP:
					{
						txt = String.Format( "{0:F2}", val );
						break;
					}
			}
			// The writes are guarded so that the TextChanged raised by assigning textBox.Text does
			// not push the formatted, possibly rounded, text back into Value.
			isUpdating = true;

			textBox.Text = txt;
			textBlock.Text = textBox.Text;

			isUpdating = false;
		}

		private void OnRangeControlIsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			AssertIsEnabled();
		}

		private void AssertIsEnabled()
		{
			// A disabled control hides the step buttons entirely with Collapsed rather than
			// greying them out.
			var visibility = IsEnabled ? Visibility.Visible : Visibility.Collapsed;
			upButton.Visibility = visibility;
			downButton.Visibility = visibility;
		}

		private void AssertDisplayType()
		{
			Assert();
		}
	}
}
