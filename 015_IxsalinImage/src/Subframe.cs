/*
 * Keeps a rectangular region (x, y, width, height) inside the allowed area and tracks whether it
 * covers the whole area. The bounds come from SetCamera or Force9MP. Whenever a user edit moves x
 * or y, or resizes the region, so that it crosses the right or bottom edge, a listener shrinks the
 * size or moves the origin to fit. The isUpdating flag stops those corrections from triggering
 * further corrections. Each completed change recomputes the full-frame flag and raises Updated.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class Subframe : BaseSimpleUpdatable, ISubframe
    {
        /// <summary>
        /// True while this class writes the ranges itself, so the four listeners ignore those
        /// writes instead of clamping against half-set values.
        /// </summary>
        private bool isUpdating;
        private SmartRangeInt x;
        private SmartRangeInt y;
        private SmartRangeInt w;
        private SmartRangeInt h;

        /// <summary>
        /// We have 1 smart handler for optimization because most
        /// of the time we don't care if the subframe is modified.
        /// We just want to know if it is full frame or not.
        /// </summary>
        private SmartHandler<bool> isFullFrame;

        //callback from Camera.
        private int maxWidth;
        /// <summary>
        /// The exclusive right and bottom edges of the allowed area, not its size. The size is
        /// maxWidth - originX, which differs once Force9MP moves the origin.
        /// </summary>
        private int maxHeight;
        /// <summary>
        /// The smallest allowed x and y, and the top-left corner of the full frame.
        /// </summary>
        private int originX;
        private int originY;

        public Subframe()
        {
            // All four ranges start as 0..0 until bounds are set.
            x = SmartRangeInt.CreateLinear(0, 0, 0, 0);
            y = SmartRangeInt.CreateLinear(0, 0, 0, 0);
            w = SmartRangeInt.CreateLinear(0, 0, 0, 0);
            h = SmartRangeInt.CreateLinear(0, 0, 0, 0);

            isFullFrame = new SmartHandler<bool>(false);
            // The lambda reads the fields when it runs, so it always uses the bounds in effect at
            // that time.
            SetFullFrame = new SmartAction(() => Set(originX, originY, maxWidth - originX, maxHeight - originY));

            isUpdating = false;
            maxWidth = 0;
            maxHeight = 0;

            this.AddListen(x.Value, OnX, false);
            this.AddListen(y.Value, OnY, false);
            this.AddListen(w.Value, OnW, false);
            this.AddListen(h.Value, OnH, false);
        }

        public Subframe(int width, int height) : this()
        {
            SetCamera(width, height);
        }

        /// <summary>
        /// Resets to the whole sensor, with x in 0..width-1 at 0 and w in 1..width at width. The
        /// guard keeps the listeners from clamping midway, and the full-frame flag is set directly.
        /// No Updated event is raised here.
        /// </summary>
        public void SetCamera(int width, int height)
        {
            maxWidth = width;
            maxHeight = height;
            originX = 0;
            originY = 0;
            isUpdating = true;
            x.SetLinear(0, width - 1, 0, 1);
            y.SetLinear(0, height - 1, 0, 1);
            w.SetLinear(1, width, width, 1);
            h.SetLinear(1, height, height, 1);
            isFullFrame.Value = true;
            isUpdating = false;
        }

        /// <summary>
        /// Limits the area to a centered 3000 by 3000 window. For example, with width 4000 and
        /// height 3000, x_ is 500 and y_ is 0. That gives maxWidth 3500, maxHeight 3000 and an x
        /// range of 500..3499. False falls back to the whole sensor.
        /// </summary>
        public void Force9MP(bool nineMP, int width, int height)
        {
            if (nineMP)
            {
                int x_ = width / 2 - 1500;
                int y_ = height / 2 - 1500;

                originX = x_;
                originY = y_;
                maxWidth = x_ + 3000;
                maxHeight = y_ + 3000;

                isUpdating = true;
                x.SetLinear(x_, maxWidth - 1, x_, 1);
                y.SetLinear(y_, maxHeight - 1, y_, 1);
                w.SetLinear(1, 3000, 3000, 1);
                h.SetLinear(1, 3000, 3000, 1);
                isFullFrame.Value = true;
                isUpdating = false;
            }
            else
            {
                SetCamera(width, height);
            }
        }

        /// <summary>
        /// All four values are written under the guard, so none is clamped against another's old
        /// value. The full-frame flag is then recomputed and one Updated is raised.
        /// </summary>
        public void Set(int x, int y, int width, int height)
        {
            isUpdating = true;
            this.x.Value.Value = x;
            this.y.Value.Value = y;
            this.w.Value.Value = width;
            this.h.Value.Value = height;
            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        /// <summary>
        /// Moving x keeps the origin and shrinks the width to fit. For example, with maxWidth 4000
        /// and width 4000, moving x to 1000 sets width to 3000. The width range's maximum stays
        /// maxWidth - originX.
        /// </summary>
        private void OnX()
        {
            if (isUpdating)
            {
                return;
            }


            isUpdating = true;
            int xV = x.Value.Value;
            int wV = w.Value.Value;
            if (xV + wV > maxWidth)
            {
                wV = maxWidth - xV;
                w.SetLinear(1, maxWidth - originX, wV, 1);
            }
            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        /// <summary>
        /// The vertical counterpart of OnX, which shrinks the height when y moves too far down.
        /// </summary>
        private void OnY()
        {
            if (isUpdating)
            {
                return;
            }

            isUpdating = true;
            int yV = y.Value.Value;
            int hV = h.Value.Value;
            if (yV + hV > maxHeight)
            {
                hV = maxHeight - yV;
                h.SetLinear(1, maxHeight - originY, hV, 1);
            }
            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        /// <summary>
        /// Widening keeps the size and moves x left instead. For example, with maxWidth 4000 and x
        /// 1000, setting width 3500 moves x to 500.
        /// </summary>
        private void OnW()
        {
            if (isUpdating)
            {
                return;
            }

            isUpdating = true;
            int xV = x.Value.Value;
            int wV = w.Value.Value;
            if (xV + wV > maxWidth)
            {
                xV = maxWidth - wV;
                x.SetLinear(originX, maxWidth - 1, xV, 1);
            }
            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }

        /// <summary>
        /// The vertical counterpart of OnW, which moves y up when the height grows past maxHeight.
        /// </summary>
        private void OnH()
        {
            if (isUpdating)
            {
                return;
            }

            isUpdating = true;
            int yV = y.Value.Value;
            int hV = h.Value.Value;
            if (yV + hV > maxHeight)
            {
                yV = maxHeight - hV;
                y.SetLinear(originY, maxHeight - 1, yV, 1);
            }
            isUpdating = false;
            AssertIsFullFrame();
            FireUpdated();
        }



        /// <summary>
        /// Full frame means the region starts at the origin and spans exactly to maxWidth and
        /// maxHeight. The first mismatch clears the flag and returns.
        /// </summary>
        private void AssertIsFullFrame()
        {
            if (x.Value.Value != originX)
            {
                isFullFrame.Value = false;
                return;
            }
            if (y.Value.Value != originY)
            {
                isFullFrame.Value = false;
                return;
            }
            if (w.Value.Value != maxWidth - originX)
            {
                isFullFrame.Value = false;
                return;
            }
            if (h.Value.Value != maxHeight - originY)
            {
                isFullFrame.Value = false;
                return;
            }

            isFullFrame.Value = true;
        }

        /// <summary>
        /// These are the live ranges, so writes through them go to the listeners above.
        /// </summary>
        public ISmartRangeInt X { get { return x; } }
        public ISmartRangeInt Y { get { return y; } }
        public ISmartRangeInt Width { get { return w; } }
        public ISmartRangeInt Height { get { return h; } }

        public ISmartAction SetFullFrame { get; private set; }
        public ISmartHandler<bool> IsFullFrame
        {
            get { return isFullFrame; }
        }
    }
}
