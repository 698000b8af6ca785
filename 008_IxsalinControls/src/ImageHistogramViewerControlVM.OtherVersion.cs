/*
 * Exposes an image histogram viewer control to bindings. Mode, Offset, Stretch and ShowControl
 * read or write straight through to the control, and four commands each set the control's Mode to
 * one fixed value. The constructor subscribes to the control's ModeChanged and
 * HasColourImageUpdated events and turns each into a notification, so bound views re-read values
 * the control changed itself. Shutdown removes those subscriptions; until it runs, the control's
 * events keep referencing this view model.
 */
using System;
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    public partial class ImageHistogramViewerControlVM : ViewModelBase
    {
        public ImageHistogramViewerControlVM(IImageHistogramViewerControl control)
        {
            this.control = control;

            this.control.ModeChanged += OnControlModeChanged;
            this.control.HasColourImageUpdated += OnHasColourImageUpdated;

            // Each lambda captures the constructor's control argument, which is the same object
            // stored in this.control.
            goBlackWhite = new RelayCommand(() => { control.Mode = ImageHistogramViewerMode.BlackWhite; }, true);
            goRed = new RelayCommand(() => { control.Mode = ImageHistogramViewerMode.Red; }, true);
            goGreen = new RelayCommand(() => { control.Mode = ImageHistogramViewerMode.Green; }, true);
            goBlue = new RelayCommand(() => { control.Mode = ImageHistogramViewerMode.Blue; }, true);
        }

        public void Shutdown()
        {
            // Both unsubscriptions must mirror the constructor's subscriptions exactly; a missed
            // one leaves a handler attached to the control.
            this.control.ModeChanged -= OnControlModeChanged;
            this.control.HasColourImageUpdated -= OnHasColourImageUpdated;
        }

        void OnControlModeChanged(object sender, EventArgs e)
        {
            // Nothing is stored here; the notification only tells listeners to read Mode again
            // from the control.
            FireNotification(self_NotificationStrings[(int)eItemTypes.Mode], null);
        }

        void OnHasColourImageUpdated(object sender, EventArgs e)
        {
            FireNotification(self_NotificationStrings[(int)eItemTypes.HasColourImage], null);
        }

        #region Properties
        public ImageHistogramViewerMode Mode
        {
            get
            {
                return this.control.Mode;
            }
            set
            {
                this.control.Mode = value;
            }
        }

        /// <summary>
        /// There is no backing field, so each read returns the control's current HasColourImage.
        /// </summary>
        public bool ShowControl
        {
            get
            {
                return this.control.HasColourImage;
            }
        }

        public RelayCommand GoBlackWhite
        {
            get { return goBlackWhite; }
        }

        public RelayCommand GoRed
        {
            get { return goRed; }
        }

        public RelayCommand GoGreen
        {
            get { return goGreen; }
        }

        public RelayCommand GoBlue
        {
            get { return goBlue; }
        }

        public AdjustableValue Offset
        {
            get
            {
                return this.control.Offset;
            }
        }

        public AdjustableValue Stretch
        {
            get
            {
                return this.control.Stretch;
            }
        }
        #endregion
    }
}
