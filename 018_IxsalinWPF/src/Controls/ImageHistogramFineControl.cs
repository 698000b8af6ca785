/*
 * Lets the user pick one of three levels of an IPixelStretcher (black, gray or white) and shows
 * the chosen level through one shared integer range view. The PixelStretcher dependency property
 * is passed to a PixelStretcherHolder. The selected level's range is copied into smartRangeHolder,
 * and its value is copied again whenever the holder reports updates. The template's named parts
 * are found in OnApplyTemplate; until then AssertValue returns without showing anything. Up and
 * Down cycle the level, and Left and Right run the range holder's GoBack and GoForward actions.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Image;
using Ixsalin.Core;
using System.Windows.Input;

namespace Ixsalin.WPF.Controls
{
	public class ImageHistogramFineControl : Control
	{
		#region things

		/// <summary>
		/// Starts as Black (0) until SetLevel changes it.
		/// </summary>
		private LevelMode levelMode;
		

		Border mainBorder;
		IxsalinToggle black;
		IxsalinToggle gray;
		IxsalinToggle white;
		SmartToggle goBlack;
		SmartToggle goWhite;
		SmartToggle goGray;
		SmartRangeIntControl smartRangeView;
		SmartRangeIntHolder smartRangeHolder;

		#endregion

		#region iep

		/// <summary>
		/// Created in the constructor and never replaced, so ValuesUpdated can be hooked before any
		/// stretcher is assigned. New stretchers are passed in through Set.
		/// </summary>
		private PixelStretcherHolder pixelStretcher;

		#endregion

		#region dependency propeties

		public IPixelStretcher PixelStretcher
		{
			get { return (IPixelStretcher)GetValue(PixelStretcherProperty); }
			set { this.SetValue(PixelStretcherProperty, value); }
		}
		/// <summary>
		/// Each change goes through OnPixelStretcherChanged to SetPixelStretcher.
		/// </summary>
		public static readonly DependencyProperty PixelStretcherProperty =
			DependencyProperty.RegisterAttached("PixelStretcher", typeof(IPixelStretcher), typeof(ImageHistogramFineControl),
			new PropertyMetadata(OnPixelStretcherChanged));

		public System.Windows.Style SmartRangeStyle
		{
			get { return (System.Windows.Style)GetValue(SmartRangeStyleProperty); }
			set { this.SetValue(SmartRangeStyleProperty, value); }
		}
		public static readonly DependencyProperty SmartRangeStyleProperty =
			DependencyProperty.RegisterAttached("SmartRangeStyle", typeof(Style), typeof(ImageHistogramFineControl),
			new PropertyMetadata(OnSmartRangeIntStyleChanged));




		private static void OnPixelStretcherChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var me = obj as ImageHistogramFineControl;
			if (me != null)
			{
				me.SetPixelStretcher(me.PixelStretcher);
			}
		}

		private static void OnSmartRangeIntStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var me = obj as ImageHistogramFineControl;
			if (me != null)
			{
				me.AssertSmartRangeIntStyle();
			}
		}

		#endregion

		static ImageHistogramFineControl()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageHistogramFineControl),
				new FrameworkPropertyMetadata(typeof(ImageHistogramFineControl)));
		}

		public ImageHistogramFineControl()
		{
			this.pixelStretcher = new PixelStretcherHolder();

			this.smartRangeHolder = new SmartRangeIntHolder();

			// Each toggle's on-action selects its level; the second action is SmartAction.Empty.
			this.goBlack = new SmartToggle(new SmartAction(()
				=> SetLevel(LevelMode.Black), null), string.Empty, SmartAction.Empty, string.Empty);

			this.goGray = new SmartToggle(new SmartAction(()
				=> SetLevel(LevelMode.Gray), null), string.Empty, SmartAction.Empty, string.Empty);

			this.goWhite = new SmartToggle(new SmartAction(()
				=> SetLevel(LevelMode.White), null), string.Empty, SmartAction.Empty, string.Empty);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Hooked in OnApplyTemplate; any earlier handler is removed first so only one remains.
			this.pixelStretcher.ValuesUpdated.Updated -= OnValuesUpdated;
			this.pixelStretcher.ValuesUpdated.Updated += OnValuesUpdated;

			mainBorder = Template.FindName("MainBorder", this) as Border;
			mainBorder.MouseDown += OnMouseDown;
			mainBorder.PreviewKeyDown += OnImageHistogramFineControlPreviewKeyDown;

			black = Template.FindName("BlackToggle", this) as IxsalinToggle;
			gray = Template.FindName("GrayToggle", this) as IxsalinToggle;
			white = Template.FindName("WhiteToggle", this) as IxsalinToggle;

			// The template must provide BlackToggle, GrayToggle, WhiteToggle and RangeControl of
			// these types. The as-casts yield null otherwise, and these assignments throw.
			this.black.Toggle = this.goBlack;
			this.gray.Toggle = this.goGray;
			this.white.Toggle = this.goWhite;

			smartRangeView = Template.FindName("RangeControl", this) as SmartRangeIntControl;

			this.smartRangeView.SmartRangeInt = smartRangeHolder;

			this.Focusable = true;

			this.MouseDown -= OnMouseDown;
			this.MouseDown += OnMouseDown;
			this.PreviewKeyDown -= OnImageHistogramFineControlPreviewKeyDown;
			this.PreviewKeyDown += OnImageHistogramFineControlPreviewKeyDown;

			//always on black
			SetLevel(LevelMode.Black);

			AssertSmartRangeIntStyle();
		}

		/// <summary>
		/// Turns exactly one toggle on and copies the selected level's range into the shared
		/// holder. AssertValue then copies its current value.
		/// </summary>
		private void SetLevel(LevelMode mode)
		{
			this.levelMode = mode;

			goBlack.SetIsOn(mode == LevelMode.Black);
			goWhite.SetIsOn(mode == LevelMode.White);
			goGray.SetIsOn(mode == LevelMode.Gray);

			if (this.pixelStretcher != null)
			{
				switch (mode)
				{
					case LevelMode.Black:
						this.smartRangeHolder.SetFrom(this.pixelStretcher.Black);
						break;
					case LevelMode.Gray:
						this.smartRangeHolder.SetFrom(this.pixelStretcher.Gray);
						break;
					case LevelMode.White:
						this.smartRangeHolder.SetFrom(this.pixelStretcher.White);
						break;
				}
			}

			AssertValue();
		}

		private void SetPixelStretcher(IPixelStretcher value)
		{
			this.pixelStretcher.Set(value);

			// Reapplying the current level makes the shown range match the new stretcher.
			SetLevel(levelMode);

			AssertValue();
		}

		private void OnPixelStretcherUpdated()
		{
			AssertValue();
		}

		private void OnValuesUpdated(IPixelStretcherInfo i)
		{
			OnPixelStretcherUpdated();
		}


		/// <summary>
		/// Copies the selected level's value into the range holder. The null check on black makes
		/// this a no-op until the template has been applied.
		/// </summary>
		private void AssertValue()
		{
			if (this.pixelStretcher == null)
			{
				return;
			}
			if (this.black == null)
			{
				return;
			}

			switch (this.levelMode)
			{
				case LevelMode.Black:
					this.smartRangeHolder.Value.Value = pixelStretcher.Black.Value.Value;
					return;
				case LevelMode.White:
					this.smartRangeHolder.Value.Value = pixelStretcher.White.Value.Value;
					return;
				case LevelMode.Gray:
					this.smartRangeHolder.Value.Value = pixelStretcher.Gray.Value.Value;
					return;
			}

		}

		/// <summary>
		/// Writes to the selected level after passing the value through Equation.ClosestUShort and
		/// casting to int. Returns false before the template is applied.
		/// </summary>
		private bool SetPixelValue(double value)
		{
			if (this.pixelStretcher == null)
			{
				return false;
			}
			if (this.black == null)
			{
				return false;
			}

			switch (this.levelMode)
			{
				case LevelMode.Black:
					pixelStretcher.Black.Value.Value = (int)Equation.ClosestUShort(value);
					break;
				case LevelMode.Gray:
					pixelStretcher.Gray.Value.Value = (int)Equation.ClosestUShort(value);
					break;
				case LevelMode.White:
					pixelStretcher.White.Value.Value = (int)Equation.ClosestUShort(value);
					break;

			}
			return true;
		}

		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Taking keyboard focus here lets the arrow keys reach the PreviewKeyDown handler.
			this.Focus();
			Keyboard.Focus(this);
		}


		/// <summary>
		/// The values 0 to 2 are relied on by the modular arithmetic in the key handler.
		/// </summary>
		private enum LevelMode
		{
			Black = 0,
			Gray = 1,
			White = 2
		}

		private void OnImageHistogramFineControlPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			base.OnKeyUp(e);
			switch (e.Key)
			{
				case Key.Up:
					// Up adds 1 mod 3: Black to Gray to White to Black.
					SetLevel((LevelMode)(((int)this.levelMode + 1) % 3));
					break;
				case Key.Down:
					// Down adds 2 mod 3, one step back: White (2) becomes 4 % 3 = 1, Gray.
					SetLevel((LevelMode)(((int)this.levelMode + 2) % 3));
					break;
				case Key.Left:
					this.smartRangeHolder.GoBack.Perform();
					break;
				case Key.Right:
					this.smartRangeHolder.GoForward.Perform();
					break;
				default:
					// Other keys return without setting Handled, so they continue to other
					// handlers.
					return;
			}
			e.Handled = true;
		}

		#region helper methods

		private void AssertSmartRangeIntStyle()
		{
			if (this.smartRangeView != null)
			{
				this.smartRangeView.Style = this.SmartRangeStyle;
			}
		}

		#endregion
	}
}
