/*
 * Bridges a stacking session's pixel stretch and colour balance objects to a settings interface.
 * The constructor takes both objects from the session's result, subscribes to their change events,
 * builds six auto-range controllers and loads the full-range one. AutoRangeType then swaps which
 * controller the stretcher uses. Changes from the stretcher, the colour balance or the range type
 * all end in OnSettingsUpdated. Call Shutdown to remove the two event subscriptions.
 */
using System;
using App.Imaging;

namespace Ixsalin.Core
{
    // See inherited interface documentation.
    public class ImageSettings : SettingsBase<IImageSettingsDetails>, IImageSettings, IImageSettingsDetails, ISettings
    {
        /// <summary>
        /// Creates an <see cref="ImageSettings"/>.
        /// </summary>
        /// <param name="imageContainer">The <see cref="IStackSessionFull"/> to use.</param>
        public ImageSettings(IStackSessionFull imageContainer)
        {
            this.imageContainer = imageContainer;
            pixelStretcher = imageContainer.Result.Levels2;
            colourBalance = imageContainer.Result.Channel2;
            // Until Shutdown removes them, these subscriptions keep this object reachable from the
            // stretcher and the colour balance.
            pixelStretcher.Changed += new EventHandler(OnPixelStretcherUpdated);
            colourBalance.Updated += new EventHandler(OnColourBalanceUpdated);
            arFullRange = new BasicController();
            arMeanSD = new StretchController();
            arMaxPeak = new ClampedController();
            // The three scaled controllers differ only in their constructor arguments, (2, 0.2),
            // (50, 1) and (100, 10), and serve the Low, Medium and High range types.
            arLow = new ScaledController(2d, 0.2);
            arMedium = new ScaledController(50d, 1d);
            arHigh = new ScaledController(100d, 10d);
            // The full-range controller is loaded directly rather than through SetAutoRangeType,
            // so construction raises no settings-updated notification.
            pixelStretcher.Load(arFullRange);
        }
        // See inherited documentation.
        public void Shutdown()
        {
            // Delegates compare by target and method, so removing a new delegate instance removes
            // the handler added in the constructor.
            pixelStretcher.Changed -= new EventHandler(OnPixelStretcherUpdated);
            colourBalance.Updated -= new EventHandler(OnColourBalanceUpdated);
        }
        /// <summary>
        /// Called when the <see cref="ILevelsEditor"/> has been updated.
        /// </summary>
        private void OnPixelStretcherUpdated(object sender, EventArgs e)
        {
            OnSettingsUpdated();
        }
        /// <summary>
        /// Called when the <see cref="ColourBalancer"/> has been updated.
        /// </summary>
        private void OnColourBalanceUpdated(object sender, EventArgs e)
        {
            OnSettingsUpdated();
        }
        /// <summary>
        /// Sets the auto-range type.
        /// </summary>
        /// <param name="type"></param>
        private void SetAutoRangeType(AutoRangeCalculatorType type)
        {
            // Setting the current type again returns early, so no controller is reloaded and no
            // update is raised. For example, assigning Medium twice loads arMedium only once.
            if (autoRangeType == type)
            {
                return;
            }

            autoRangeType = type;
            // Each listed range type maps to one prebuilt controller. A value not listed here
            // still updates autoRangeType and raises the update, but leaves the previous
            // controller loaded.
            switch (autoRangeType)
            {
                case AutoRangeCalculatorType.FullRange:
                    pixelStretcher.Load(arFullRange);
                    break;
                case AutoRangeCalculatorType.Low:
                    pixelStretcher.Load(arLow);
                    break;
                case AutoRangeCalculatorType.Medium:
                    pixelStretcher.Load(arMedium);
                    break;
                case AutoRangeCalculatorType.High:
                    pixelStretcher.Load(arHigh);
                    break;
                case AutoRangeCalculatorType.MeanSD:
                    pixelStretcher.Load(arMeanSD);
                    break;
                case AutoRangeCalculatorType.MaxPeak:
                    pixelStretcher.Load(arMaxPeak);
                    break;
            }

            OnSettingsUpdated();
        }
        /// <summary>
        /// Sets the Power value - not currently used.
        /// </summary>
        private bool SetPower(double value)
        {
            return true;
        }

        // See inherited interface documentation.
        public bool AutoRange
        {
            get
            {
                // AutoRange is not stored in this class; it reads and writes the stretcher's
                // Enabled flag directly.
                return pixelStretcher.Enabled;
            }
            set
            {
                pixelStretcher.Enabled = value;
            }
        }
        // See inherited interface documentation.
        public AutoRangeCalculatorType AutoRangeType
        {
            get
            {
                return autoRangeType;
            }
            set
            {
                SetAutoRangeType(value);
            }
        }
        // See inherited interface documentation.
        public bool BoundToRange
        {
            get
            {
                // BoundToRange reads and writes the mean-SD controller's Enabled flag, whichever
                // controller is currently loaded.
                return arMeanSD.Enabled;
            }
            set
            {
                arMeanSD.Enabled = value;
            }
        }
        // See inherited interface documentation.
        public AutoColourBalanceCalculatorType ColourBalType
        {
            get
            {
                return colourBalance.CalculatorType;
            }
            set
            {
                colourBalance.CalculatorType = value;
            }
        }
        // See inherited interface documentation.
        public IValueSetting NmrSD
        {
            get
            {
                // Both NmrSD members return the mean-SD controller's model. This one returns it
                // through the public type; the other returns it through the explicit
                // IImageSettingsDetails type.
                return arMeanSD.Model;
            }
        }
        // See inherited interface documentation.
        IValueHolder IImageSettingsDetails.NmrSD
        {
            get
            {
                return arMeanSD.Model;
            }
        }

        #region Private fields

        private IStackSessionFull imageContainer;
        private ILevelsEditor pixelStretcher;
        private ColourBalancer colourBalance;
        private AutoRangeCalculatorType autoRangeType;
        private BasicController arFullRange;
        private StretchController arMeanSD;
        private ClampedController arMaxPeak;
        private ScaledController arLow, arMedium, arHigh;

        #endregion
    }
}
