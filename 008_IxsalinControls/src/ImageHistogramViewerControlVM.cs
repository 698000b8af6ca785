/*
 * Exposes an IImageHistogramViewerControl to bindings. It relays the control's ModeChanged and
 * HasColourImageUpdated events as property-change notifications and offers one command per
 * histogram mode, each of which assigns Mode on the control. Offset and Stretch hand out the
 * control's own range controls, so bindings edit the control directly.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    public class ImageHistogramViewerControlVM
        : VMBase
    {
        private IImageHistogramViewerControl control;
        private SimpleCommand goBlackWhite;
        private SimpleCommand goRed;
        private SimpleCommand goGreen;
        private SimpleCommand goBlue;

        public ImageHistogramViewerControlVM(IImageHistogramViewerControl control)
            : base(null)
        {
            this.control = control;
            this.control.ModeChanged += new EventHandler(this.OnControlModeChanged);
            this.control.HasColourImageUpdated += new EventHandler(this.OnHasColourImageUpdated);

            // Each command closes over the constructor's control argument and is created with true
            // as its second argument.
            this.goBlackWhite = new SimpleCommand(() => { control.Mode = ImageHistogramViewerMode.BlackWhite; }, true);
            this.goRed = new SimpleCommand(() => { control.Mode = ImageHistogramViewerMode.Red; }, true);
            this.goGreen = new SimpleCommand(() => { control.Mode = ImageHistogramViewerMode.Green; }, true);
            this.goBlue = new SimpleCommand(() => { control.Mode = ImageHistogramViewerMode.Blue; }, true);
        }

        protected override void DoShutdown()
        {
            // Detaches both handlers attached in the constructor; fresh delegates match because
            // delegates compare by target and method.
            this.control.ModeChanged -= new EventHandler(this.OnControlModeChanged);
            this.control.HasColourImageUpdated -= new EventHandler(this.OnHasColourImageUpdated);
        }

        private void OnControlModeChanged(object sender, System.EventArgs e)
        {
            base.FireChange(SR.PMode);
        }

        private void OnHasColourImageUpdated(object sender, EventArgs e)
        {
            // Raised after each image update from the control, since ShowControl reads
            // HasColourImage.
            base.FireChange(SR.PShowControl);
        }

        public ImageHistogramViewerMode Mode
        {
            get { return this.control.Mode; }
            set { this.control.Mode = value; }
        }

        public bool ShowControl
        {
            get { return this.control.HasColourImage; }
        }

        /// <summary>
        /// No change notification is raised for this property here.
        /// </summary>
        public bool IgnoreZero
        {
            get { return this.control.IgnoreZero; }
        }

        public SimpleCommand GoBlackWhite
        {
            get { return this.goBlackWhite; }
        }

        public SimpleCommand GoRed
        {
            get { return this.goRed; }
        }

        public SimpleCommand GoGreen
        {
            get { return this.goGreen; }
        }

        public SimpleCommand GoBlue
        {
            get { return this.goBlue; }
        }

        public IRangeValueControl Offset
        {
            get { return this.control.Offset; }
        }

        public IRangeValueControl Stretch
        {
            get { return this.control.Stretch; }
        }
    }
}
