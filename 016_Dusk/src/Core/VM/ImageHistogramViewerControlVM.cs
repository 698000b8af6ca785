/*
 * Drives a histogram viewer control's channel choice through four toggles, one per mode, and
 * passes through the control's offset, stretch and zero-ignoring settings. SetMode writes the mode
 * to the control, turns on the toggle that matches it and turns the other three off, so the
 * toggles act like radio buttons. Changes to the control's mode and colour-image flag are
 * re-announced as Mode and ShowControl.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image.Control;

namespace Dusk.Core.VM
{
    public class ImageHistogramViewerControlVM : VMBaseCore
    {
        private IImageHistogramViewerControl control;
        private SmartToggle goBlackWhite;
        private SmartToggle goRed;
        private SmartToggle goGreen;
        private SmartToggle goBlue;

        public ImageHistogramViewerControlVM(IImageHistogramViewerControl control)
        {
            this.control = control;
            // Each toggle's on action selects its own mode, while its off action is
            // SmartAction.Empty; the labels are empty strings.
            goBlackWhite = new SmartToggle(new SmartAction(() => SetMode(ImageHistogramViewerMode.BlackWhite)), string.Empty, SmartAction.Empty, string.Empty);
            goRed = new SmartToggle(new SmartAction(() => SetMode(ImageHistogramViewerMode.Red)), string.Empty, SmartAction.Empty, string.Empty);
            goGreen = new SmartToggle(new SmartAction(() => SetMode(ImageHistogramViewerMode.Green)), string.Empty, SmartAction.Empty, string.Empty);
            goBlue = new SmartToggle(new SmartAction(() => SetMode(ImageHistogramViewerMode.Blue)), string.Empty, SmartAction.Empty, string.Empty);
            // This call must come after all four toggles exist, because SetMode calls SetIsOn on
            // each of them; it starts the viewer in black and white.
            SetMode(ImageHistogramViewerMode.BlackWhite);

            AddFireChange(control.Mode, () => Mode);
            AddFireChange(control.HasColourImage, () => ShowControl);
        }

        /// <summary>
        /// For example, SetMode(Red) writes Red to the control, then sets goRed on and
        /// goBlackWhite, goGreen and goBlue off.
        /// </summary>
        void SetMode(ImageHistogramViewerMode mode)
        {
            control.Mode.Value = mode;
            goBlackWhite.SetIsOn(mode == ImageHistogramViewerMode.BlackWhite);
            goRed.SetIsOn(mode == ImageHistogramViewerMode.Red);
            goGreen.SetIsOn(mode == ImageHistogramViewerMode.Green);
            goBlue.SetIsOn(mode == ImageHistogramViewerMode.Blue);
        }

        public ImageHistogramViewerMode Mode { get { return control.Mode.Value; } set { control.Mode.Value = value; } }

        /// <summary>
        /// The channel buttons are shown only when the control reports a colour image.
        /// </summary>
        public bool ShowControl { get { return control.HasColourImage.Value; } }

        public bool IgnoreZero { get { return control.IgnoreZero; } }
        public ISmartToggle GoBlackWhite { get { return goBlackWhite; } }

        public ISmartToggle GoRed { get { return goRed; } }

        public ISmartToggle GoGreen { get { return goGreen; } }

        public ISmartToggle GoBlue { get { return goBlue; } }

        public ISmartRangeDouble Offset { get { return control.Offset; } }

        public ISmartRangeDouble Stretch { get { return control.Stretch; } }
    }
}
