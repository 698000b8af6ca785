/*
 * Connects an action queue to a background image processor and a results hub, and exposes an
 * ImageChanged event to consumers. The constructor wires the OnCalculated handlers to three
 * sources: the processor's result-ready event, the pixel stretch Changed event and the colour
 * balance Updated event. A new processed result and a change to either setting therefore all lead
 * to the same handling.
 */
using System;

namespace App.Imaging
{
    // See inherited interface documentation.
    public partial class StackBridge : IImageSource
    {
        /// <summary>
        /// Creates a <see cref="StackBridge"/>.
        /// </summary>
        /// <param name="scriptable">The <see cref="IActionQueue"/> to use.</param>
        public StackBridge(IActionQueue scriptable)
        {
            this.started = false;
            this.pool = new WorkerPool();
            this.processor = new BackgroundProcessor<IImage>(scriptable);
            this.processor.ResultReady += new ValueChangedHandler<IImage>(OnCalculated);
            // The results hub has to exist before the next two lines can subscribe to its pixel
            // stretch and colour balance events.
            this.results = new ResultsHub();
            this.results.PixelStretch.Changed += new EventHandler(OnCalculated);
            this.results.ColourBalance.Updated += new EventHandler(OnCalculated);
        }
        // See inherited interface documentation.
        public event ValueChangedHandler<IImage> ImageChanged;
        // See inherited interface documentation.
        public IChannelLevelsPair Results
        {
            get
            {
                return this.results;
            }
        }
        // See inherited interface documentation.
        IChannelLevels IImageSource.Levels
        {
            get
            {
                return this.results;
            }
        }

        #region Private fields

        private IImage image;
        private bool started;
        private ResultsHub results;
        private BackgroundProcessor<IImage> processor;
        private WorkerPool pool;

        #endregion
    }
}
