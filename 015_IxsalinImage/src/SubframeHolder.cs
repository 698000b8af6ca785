/*
 * Forwards the subframe contract to whichever subframe is currently attached, so views can bind
 * once while the target changes. Set points each holder at the target's matching member and relays
 * its Updated event, and Clear detaches everything.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SubframeHolder : BaseSimpleUpdatable, ISubframe
    {
        private ISubframe subframe;
        private SmartRangeIntHolder x;
        private SmartRangeIntHolder y;
        private SmartRangeIntHolder w;
        private SmartRangeIntHolder h;
        private SmartActionHolder setFullFrame;
        private SmartHandlerHolder<bool> isFullFrame;
        public SubframeHolder()
        {
            x = new SmartRangeIntHolder();
            y = new SmartRangeIntHolder();
            w = new SmartRangeIntHolder();
            h = new SmartRangeIntHolder();

            setFullFrame = new SmartActionHolder(null);
            isFullFrame = new SmartHandlerHolder<bool>();
        }


        /// <summary>
        /// Detaching is the same as attaching null.
        /// </summary>
        public void Clear()
        {
            Set(null);
        }

        public void Set(ISubframe subframe)
        {

            // The old target is unsubscribed before replacement, so its later updates no longer
            // reach this holder's listeners.
            if (this.subframe != null)
            {
                this.subframe.Updated -= FireUpdated;
            }

            this.subframe = subframe;

            if (this.subframe != null)
            {
                this.subframe.Updated += FireUpdated;
            }

            // With no target, every holder is emptied rather than left pointing at the previous
            // subframe.
            if (subframe == null)
            {
                x.Clear();
                y.Clear();
                w.Clear();
                h.Clear();
                setFullFrame.Clear();
                isFullFrame.Clear();
            }
            else
            {
                x.SetFrom(subframe.X);
                y.SetFrom(subframe.Y);
                w.SetFrom(subframe.Width);
                h.SetFrom(subframe.Height);
                setFullFrame.SetAction(subframe.SetFullFrame);
                isFullFrame.SetHandler(subframe.IsFullFrame);
            }
            // Raised on every call, including a null target or the same target again, so listeners
            // always re-read.
            FireUpdated();
        }

        public ISmartRangeInt X { get { return x; } }
        public ISmartRangeInt Y { get { return y; } }
        public ISmartRangeInt Width { get { return w; } }
        public ISmartRangeInt Height { get { return h; } }

        public ISmartAction SetFullFrame { get { return setFullFrame; } }
        public ISmartHandler<bool> IsFullFrame { get { return isFullFrame; } }


        /// <summary>
        /// The attached subframe, or null after Clear.
        /// </summary>
        public ISubframe SubFrame { get { return subframe; } }
    }
}
