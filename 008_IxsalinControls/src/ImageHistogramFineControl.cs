/*
 * A templated control that edits one of three stretch levels of an IPixelStretcher (black, gray or
 * white) through a range control. The toggle buttons or the Up and Down keys choose the level.
 * AssertValue pushes the matching stretcher value into the range value holder, and Left and Right
 * step that value. The stretcher is wrapped in a handler created in OnApplyTemplate, so property
 * changes that arrive before the template is applied are ignored. When the template is applied,
 * the current PixelStretcher value is loaded.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    public partial class ImageHistogramFineControl : Control
    {
        /// <summary>
        /// Registered as attached but read through the PixelStretcher wrapper. Each change is
        /// forwarded to SetPixelStretcher.
        /// </summary>
        public static readonly DependencyProperty PixelStretcherProperty = DependencyProperty.RegisterAttached("PixelStretcher", typeof(IPixelStretcher), typeof(ImageHistogramFineControl), new PropertyMetadata(new PropertyChangedCallback(OnPixelStretcherChanged)));

        private LevelMode levelMode;
        private Border mainBorder;
        private ToggleButton black;
        private ToggleButton gray;
        private ToggleButton white;
        private RangeControl rangeControl;
        private SmartRangeValueControlHolder rangeValueControl;

        /// <summary>
        /// The order Black, Gray, White sets the cycling order that the Up and Down keys use modulo
        /// 3.
        /// </summary>
        private enum LevelMode
        {
            Black,
            Gray,
            White
        }

        static ImageHistogramFineControl()
        {
            // Points the default style key at this type, so the theme style supplies the template
            // that holds the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageHistogramFineControl), new FrameworkPropertyMetadata(typeof(ImageHistogramFineControl)));
        }
                
        public ImageHistogramFineControl()
        {
            
        }

        public IPixelStretcher PixelStretcher
        {
            set { SetValue(PixelStretcherProperty, value); }
            get { return (IPixelStretcher)GetValue(PixelStretcherProperty); }
        }

        private static void OnPixelStretcherChanged(DependencyObject obj,
                                   DependencyPropertyChangedEventArgs args)
        {
            ImageHistogramFineControl control = obj as ImageHistogramFineControl;
            if (control != null)
            {
                control.SetPixelStretcher(control.PixelStretcher);
            }
        }



        /// <summary>
        /// The template must provide MainBorder, BlackButton, GrayButton, WhiteButton and
        /// RangeControl, because each lookup is used right away.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            pixelStretcher = new PixelStretcherHandler();
            pixelStretcher.Updated += (i) => OnPixelStretcherUpdated();
            if (PixelStretcher != null)
            {
                pixelStretcher.Set(PixelStretcher);
            }
            mainBorder = Template.FindName("MainBorder", this) as Border;
            mainBorder.MouseDown += new MouseButtonEventHandler(OnMouseDown);
            mainBorder.PreviewKeyDown += new KeyEventHandler(OnImageHistogramFineControlPreviewKeyDown);
            black = Template.FindName("BlackButton", this) as ToggleButton;
            gray = Template.FindName("GrayButton", this) as ToggleButton;
            white = Template.FindName("WhiteButton", this) as ToggleButton;
            black.Command = new SimpleCommand<LevelMode>(SetLevel, LevelMode.Black);
            gray.Command = new SimpleCommand<LevelMode>(SetLevel, LevelMode.Gray);
            white.Command = new SimpleCommand<LevelMode>(SetLevel, LevelMode.White);
            rangeValueControl = new SmartRangeValueControlHolder();
            rangeControl = Template.FindName("RangeControl", this) as RangeControl;
            rangeControl.AllowTypeValue = true;        
            rangeControl.RangeValueControl = rangeValueControl;         
            rangeControl.DisplayType = RangeControlValueDisplayType.Int;
            rangeControl.AllowKeyboardControl = false;
            this.Focusable = true;
            // Removing the handlers before adding them keeps exactly one subscription on the
            // control if the template is applied again.
            this.MouseDown -= new MouseButtonEventHandler(OnMouseDown);
            this.MouseDown += new MouseButtonEventHandler(OnMouseDown);
            this.PreviewKeyDown -= new KeyEventHandler(OnImageHistogramFineControlPreviewKeyDown);
            this.PreviewKeyDown += new KeyEventHandler(OnImageHistogramFineControlPreviewKeyDown);
            // Called last, once the buttons and holder exist, because SetLevel does nothing while
            // black is null.
            SetLevel(LevelMode.Black);
        }

        private void SetLevel(LevelMode mode)
        {
            if (black == null)
            {
                return;
            }
            levelMode = mode;
            black.IsChecked = mode == LevelMode.Black;
            gray.IsChecked = mode == LevelMode.Gray;
            white.IsChecked = mode == LevelMode.White;
            AssertValue();
        }

        private void SetPixelStretcher(IPixelStretcher value)
        {
            if (pixelStretcher == null)
            {
                return;
            }
            pixelStretcher.Set(value);
            AssertValue();
        }

        private void OnPixelStretcherUpdated()
        {
            AssertValue();
        }

        /// <summary>
        /// Which stretcher value is shown follows levelMode. Nothing happens until both the
        /// stretcher handler and the template parts exist.
        /// </summary>
        private void AssertValue()
        {
            if (pixelStretcher == null)
            {
                return;
            }
            if (black == null)
            {
                return;
            }
            switch (levelMode)
            {
                default:
                    break;
                case LevelMode.Black:
                    rangeValueControl.Set(pixelStretcher.MinPixel);
                    break;
                case LevelMode.White:
                    rangeValueControl.Set(pixelStretcher.MaxPixel);
                    break;
                case LevelMode.Gray:
                    rangeValueControl.Set(pixelStretcher.HalfwayPixel);
                    break;
            }
        }

        /// <summary>
        /// Writes the value, rounded through ClosestUShort, into the stretcher field chosen by
        /// levelMode. It returns false while the handler or the template parts are missing.
        /// </summary>
        private bool SetPixelValue(double value)
        {
            if (pixelStretcher == null)
            {
                return false;
            }
            if (black == null)
            {
                return false;
            }
            switch (levelMode)
            {
                case LevelMode.Black:
                    pixelStretcher.MinPixel.Value = (int)value.ClosestUShort();
                    break;
                case LevelMode.Gray:
                    pixelStretcher.HalfwayPixel.Value = (int)value.ClosestUShort();
                    break;
                case LevelMode.White:
                    pixelStretcher.MaxPixel.Value = (int)value.ClosestUShort();
                    break;
            }
            return true;
        }
        /// <summary>
        /// Takes keyboard focus so that PreviewKeyDown reaches this control after a click.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            bool focus = this.Focus();
            IInputElement ctrl = Keyboard.Focus(this);
        }

        private void OnImageHistogramFineControlPreviewKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(e);
            switch (e.Key)
            {
                case Key.Up:
                    // Up steps Black to Gray to White and back to Black. Down adds 2 modulo 3,
                    // which steps backwards without going negative: Black (0) becomes White (2).
                    SetLevel((LevelMode)(((int)levelMode + 1) % 3));
                    break;
                case Key.Down:
                    SetLevel((LevelMode)(((int)levelMode + 2) % 3));
                    break;
                case Key.Left:
                    rangeValueControl.GoBack();
                    break;
                case Key.Right:
                    rangeValueControl.GoForward();
                    break;
                // Other keys return before Handled is set, so they continue to other handlers.
                default:
                    return;
            }
            e.Handled = true;
        }
    }
}
