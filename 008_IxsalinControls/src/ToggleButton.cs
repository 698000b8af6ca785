/*
 * A two-state control that shows one of two template buttons depending on IsOn, using OnText and
 * OffText as their contents. Each property change callback updates the buttons. OnApplyTemplate
 * repeats all three updates, so values set before the template existed still take effect. The
 * command properties have no change callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class ToggleButton : Control
	{
		/// <summary>
		/// IsOn picks which button is visible, and its callback refreshes that visibility.
		/// </summary>
		public static readonly DependencyProperty IsOnProperty = DependencyProperty.RegisterAttached(A.d.ag(4599), typeof(bool), typeof(ToggleButton), new PropertyMetadata(new PropertyChangedCallback(OnIsOnChanged)));
		public static readonly DependencyProperty OnTextProperty = DependencyProperty.RegisterAttached(A.d.ag(4608), typeof(string), typeof(ToggleButton), new PropertyMetadata(new PropertyChangedCallback(OnOnTextChanged)));
		public static readonly DependencyProperty OffTextProperty = DependencyProperty.RegisterAttached(A.d.ag(4621), typeof(string), typeof(ToggleButton), new PropertyMetadata(new PropertyChangedCallback(OnOffTextChanged)));
		public static readonly DependencyProperty OnCommandProperty = DependencyProperty.RegisterAttached(A.d.ag(4636), typeof(ICommand), typeof(ToggleButton));
		public static readonly DependencyProperty OffCommandProperty = DependencyProperty.RegisterAttached(A.d.ag(4655), typeof(ICommand), typeof(ToggleButton));

		private Button onButton;
		private Button offButton;
		
		static ToggleButton()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(ToggleButton),
				new FrameworkPropertyMetadata(typeof(ToggleButton)));
		}

		public ToggleButton()
		{
		}

		public bool IsOn
		{
			get { return (bool)GetValue(IsOnProperty); }
			set { SetValue(IsOnProperty, value); }
		}

		public string OnText
		{
			get { return (string)GetValue(OnTextProperty); }
			set { SetValue(OnTextProperty, value); }
		}

		public string OffText
		{
			get { return (string)GetValue(OffTextProperty); }
			set { SetValue(OffTextProperty, value); }
		}

		public ICommand OnCommand
		{
			get { return (ICommand)GetValue(OnCommandProperty); }
			set { SetValue(OnCommandProperty, value); }
		}

		public ICommand OffCommand
		{
			get { return (ICommand)GetValue(OffCommandProperty); }
			set { SetValue(OffCommandProperty, value); }
		}

		private static void OnIsOnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var hc = obj as ToggleButton;
			if (hc != null)
			{
				hc.AssertVisibility();
			}
		}

		/// <summary>
		/// Each callback casts the sender and ignores anything that is not a ToggleButton.
		/// </summary>
		private static void OnOnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var hc = obj as ToggleButton;
			if (hc != null)
			{
				hc.AssertOnText();
			}
		}

		private static void OnOffTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var hc = obj as ToggleButton;
			if (hc != null)
			{
				hc.AssertOffText();
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Either part may be missing from a template; the update methods below check for null
			// rather than failing.
			this.onButton = this.Template.FindName(A.d.ag(4563), this) as Button;

			this.offButton = this.Template.FindName(A.d.ag(4580), this) as Button;

			AssertVisibility();
			AssertOnText();
			AssertOffText();
		}

		public void AssertVisibility()
		{
			// Both buttons are needed, so if either is missing, neither is changed.
			if (onButton == null || offButton == null)
			{
				return;
			}

			// Exactly one button is visible: when IsOn is true, the on button shows and the off
			// button is collapsed, and when false it is the reverse. Collapsing also removes the
			// hidden button from layout.
			if (IsOn)
			{
				onButton.Visibility = Visibility.Visible;
				offButton.Visibility = Visibility.Collapsed;
			}
			else
			{
				onButton.Visibility = Visibility.Collapsed;
				offButton.Visibility = Visibility.Visible;
			}
		}

		public void AssertOnText()
		{
			// The two text updates are independent, so each works even when the other button is
			// missing.
			if (onButton != null)
			{
				onButton.Content = OnText;
			}
		}

		public void AssertOffText()
		{
			if (offButton != null)
			{
				offButton.Content = OffText;
			}
		}

	}


}
