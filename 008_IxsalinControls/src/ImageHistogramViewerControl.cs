/*
 * Drives colour-balance editing from a histogram view: one offset and one stretch range control
 * write into the image processor's colour balance, either to all three channels in BlackWhite mode
 * or to the single channel chosen by Mode. Switching mode, or an update of the colour balance,
 * loads that channel's current offset and stretch back into the controls. Before each image update
 * from the filter's image pipe, the mode is forced back to BlackWhite when the image has no
 * colour, and then HasColourImageUpdated is raised. DoShutdown drops the colour balance
 * subscription.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Controls
{
    public partial class ImageHistogramViewerControl : BaseListener, IImageHistogramViewerControl
    {
        private EventHandler modeChanged;
        private EventHandler hasColourImageUpdated;

        private ImageHistogramViewerMode mode;
        private readonly RangeValueControlLinearMinMax offset;
        private readonly RangeValueControlLinearMinMax stretch;

        private bool ignoreZero;
        private bool useHistogramMargin;

        public ImageHistogramViewerControl(ImageFilterSet imageFilter)
            : base()
        {
            this.imageFilter = imageFilter;
            this.colourBalance = imageFilter.ImageProcessor.ColourBalance;

            this.ignoreZero = false;
            this.useHistogramMargin = true;
            this.mode = ImageHistogramViewerMode.BlackWhite;

            // Offset is built with -60000, 60000, 2 and 0d and stretch with 0.01, 5, 0.01 and 1;
            // each is wired to SetOffset or SetStretch through RangeValueSetter.CreateDouble.
            this.offset = new RangeValueControlLinearMinMax(-60000, 60000, 2, 0d, RangeValueSetter.CreateDouble(this.SetOffset));
            this.stretch = new RangeValueControlLinearMinMax(0.01, 5, 0.01, 1, RangeValueSetter.CreateDouble(this.SetStretch));

            this.colourBalance.Updated += new EventHandler(this.OnColourBalanceUpdated);

            this.AddListen(imageFilter.ImagePipe, this.OnImageProcessorPreImageUpdated);
        }

        protected override void DoShutdown()
        {
            // Removing a fresh delegate works because delegates compare equal by target and
            // method.
            this.colourBalance.Updated -= new EventHandler(this.OnColourBalanceUpdated);
        }

        private void SetMode(ImageHistogramViewerMode value)
        {
            // The mode is stored before AssertValues so the controls load the new channel, and
            // ModeChanged fires afterwards even when the mode has not changed.
            this.mode = value;
            this.AssertValues();
            this.FireModeChanged();
        }

        public event EventHandler ModeChanged
        {
            add { this.modeChanged = (EventHandler)System.Delegate.Combine(this.modeChanged, value); }
            remove { this.modeChanged = (EventHandler)System.Delegate.Remove(this.modeChanged, value); }
        }

        private void FireModeChanged()
        {
            Tools.FireHandler(this.modeChanged, this);
        }

        public event EventHandler HasColourImageUpdated
        {
            add { this.hasColourImageUpdated = (EventHandler)System.Delegate.Combine(this.hasColourImageUpdated, value); }
            remove { this.hasColourImageUpdated = (EventHandler)System.Delegate.Remove(this.hasColourImageUpdated, value); }
        }

        private void OnImageProcessorPreImageUpdated()
        {
            if (!this.imageFilter.HasColour)
            {
                this.SetMode(ImageHistogramViewerMode.BlackWhite);
            }
            // Raised on every image update, not only when colour availability changes.
            this.FireHasColourImageUpdated();
        }

        private void FireHasColourImageUpdated()
        {
            Tools.FireHandler(this.hasColourImageUpdated, this);
        }

        private void OnColourBalanceUpdated(object sender, EventArgs e)
        {
            this.AssertValues();
        }

        private void AssertValues()
        {
            // BlackWhite has no case here, so the controls keep their last values when switching
            // to it.
            switch (this.mode)
            {
                case ImageHistogramViewerMode.Red:
                    this.offset.Value = this.colourBalance.RedOffset;
                    this.stretch.Value = this.colourBalance.RedStretch;
                    break;
                case ImageHistogramViewerMode.Green:
                    this.offset.Value = this.colourBalance.GreenOffset;
                    this.stretch.Value = this.colourBalance.GreenStretch;
                    break;
                case ImageHistogramViewerMode.Blue:
                    this.offset.Value = this.colourBalance.BlueOffset;
                    this.stretch.Value = this.colourBalance.BlueStretch;
                    break;
            }
        }

        /// <summary>
        /// Returns true for a handled mode; any other mode writes nothing and returns false. In
        /// BlackWhite all three channel offsets get the same value, overwriting any per-channel
        /// difference.
        /// </summary>
        private bool SetOffset(double offset)
        {
            switch (this.mode)
            {
                case ImageHistogramViewerMode.BlackWhite:
                    this.colourBalance.RedOffset = offset;
                    this.colourBalance.GreenOffset = offset;
                    this.colourBalance.BlueOffset = offset;
                    return true;
                case ImageHistogramViewerMode.Red:
                    this.colourBalance.RedOffset = offset;
                    return true;
                case ImageHistogramViewerMode.Green:
                    this.colourBalance.GreenOffset = offset;
                    return true;
                case ImageHistogramViewerMode.Blue:
                    this.colourBalance.BlueOffset = offset;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mirrors SetOffset for the three channel stretches.
        /// </summary>
        private bool SetStretch(double stretch)
        {
            switch (this.mode)
            {
                case ImageHistogramViewerMode.BlackWhite:
                    this.colourBalance.RedStretch = stretch;
                    this.colourBalance.GreenStretch = stretch;
                    this.colourBalance.BlueStretch = stretch;
                    return true;
                case ImageHistogramViewerMode.Red:
                    this.colourBalance.RedStretch = stretch;
                    return true;
                case ImageHistogramViewerMode.Green:
                    this.colourBalance.GreenStretch = stretch;
                    return true;
                case ImageHistogramViewerMode.Blue:
                    this.colourBalance.BlueStretch = stretch;
                    return true;
                default:
                    return false;
            }
        }

        public ImageHistogramViewerMode Mode
        {
            get { return this.mode; }
            set { this.SetMode(value); }
        }

        public IRangeValueControl Offset
        {
            get { return this.offset; }
        }

        public IRangeValueControl Stretch
        {
            get { return this.stretch; }
        }

        /// <summary>
        /// Read from the image filter on each access rather than cached.
        /// </summary>
        public bool HasColourImage
        {
            get { return this.imageFilter.HasColour; }
        }

        /// <summary>
        /// IgnoreZero and UseHistogramMargin are plain flags with no change event; readers see a
        /// new value only when they next read it.
        /// </summary>
        public bool IgnoreZero
        {
            get { return this.ignoreZero; }
            set { this.ignoreZero = value; }
        }

        public bool UseHistogramMargin
        {
            get { return this.useHistogramMargin; }
            set { this.useHistogramMargin = value; }
        }
    }
}
