/*
 * Code-behind for the histogram viewer view, plus a view model that exposes the control's mode,
 * colour-image flag, offset and stretch for binding. Four toggles pick the Luminence, red, green
 * or blue mode. Pressing one calls SetMode, which writes the control's Mode and turns on only the
 * matching toggle, so the toggles act as a radio group. The constructor starts in Luminence mode
 * and overwrites whatever mode the control held.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixsalin.Image.Control;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for ImageHistogramViewerControlView.xaml
    /// </summary>
    public partial class ImageHistogramViewerControlView : UserControl
    {
        public ImageHistogramViewerControlView()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// A view model for an image histogram viewer control
    /// </summary>
    public class ImageHistogramViewerControlVM : VMBase
    {
        private IImageHistogramViewerControl control;
        private SmartToggle goBlackWhite;
        private SmartToggle goRed;
        private SmartToggle goGreen;
        private SmartToggle goBlue;

        /// <summary>
        /// Creates an ImageHistogramViewerControlVM
        /// </summary>
        public ImageHistogramViewerControlVM(IImageHistogramViewerControl control)
            : base(null)
        {
            this.control = control;

            // Each toggle's on action sets one mode; the other arguments are passed as empty
            // strings, SmartAction.Empty and null.
            this.goBlackWhite = new SmartToggle(new SmartAction(() => this.SetMode(ImageHistogramViewerMode.BlackWhite), null), string.Empty, SmartAction.Empty, string.Empty);
            this.goRed = new SmartToggle(new SmartAction(() => this.SetMode(ImageHistogramViewerMode.Red), null), string.Empty, SmartAction.Empty, string.Empty);
            this.goGreen = new SmartToggle(new SmartAction(() => this.SetMode(ImageHistogramViewerMode.Green), null), string.Empty, SmartAction.Empty, string.Empty);
            this.goBlue = new SmartToggle(new SmartAction(() => this.SetMode(ImageHistogramViewerMode.Blue), null), string.Empty, SmartAction.Empty, string.Empty);

            // Sets the control's mode and the toggles' initial on states together, so the view
            // starts consistent.
            SetMode(ImageHistogramViewerMode.BlackWhite);

            //bindings
            this.AddFireChange(this.control.Mode, () => this.Mode);
            this.AddFireChange(this.control.HasColourImage, () => this.ShowControl);
        }

        private void SetMode(ImageHistogramViewerMode mode)
        {
            // Writing the control first and then setting every toggle leaves exactly one toggle on
            // for any of the four modes.
            this.control.Mode.Value = mode;
            this.goBlackWhite.SetIsOn(mode == ImageHistogramViewerMode.BlackWhite);
            this.goRed.SetIsOn(mode == ImageHistogramViewerMode.Red);
            this.goGreen.SetIsOn(mode == ImageHistogramViewerMode.Green);
            this.goBlue.SetIsOn(mode == ImageHistogramViewerMode.Blue);            
        }

        /// <summary>
        /// Gets or sets the mode
        /// </summary>
        public ImageHistogramViewerMode Mode 
        { 
          // Reads and writes the control's value directly; the view model keeps no copy of the
          // mode.
          get { return this.control.Mode.Value; } 
          set { this.control.Mode.Value = value; } 
        }

        /// <summary>
        /// Gets if the control should be shown - true when there is a colour image.
        /// </summary>
        public bool ShowControl { get { return this.control.HasColourImage.Value; } }

        /// <summary>
        /// Gets if the control should ignore zeros
        /// </summary>
        public bool IgnoreZero { get { return this.control.IgnoreZero; } }

        /// <summary>
        /// Gets the black white bar
        /// </summary>
        public ISmartToggle GoBlackWhite { get { return this.goBlackWhite; } }

        /// <summary>
        /// Gets the red bar
        /// </summary>
        public ISmartToggle GoRed { get { return this.goRed; } }

        /// <summary>
        /// Gets the green bar
        /// </summary>
        public ISmartToggle GoGreen { get { return this.goGreen; } }

        /// <summary>
        /// Gets the blue bar
        /// </summary>
        public ISmartToggle GoBlue { get { return this.goBlue; } }

        /// <summary>
        /// Gets the offset control
        /// </summary>
        public ISmartRangeDouble Offset { get { return this.control.Offset; } }

        /// <summary>
        /// Gets the stretch control
        /// </summary>
        public ISmartRangeDouble Stretch { get { return this.control.Stretch; } }
    }
}
