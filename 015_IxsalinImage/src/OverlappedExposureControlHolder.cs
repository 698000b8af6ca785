/*
 * Proxies an IOverlappedExposureControl behind fixed holder objects, so bindings made against this
 * object stay in place when the underlying control changes. Set points each holder at the
 * control's matching member, using SetFrom for the MS and Lines range holders. Set(null) or Clear
 * clears them all.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class OverlappedExposureControlHolder : IOverlappedExposureControl
    {
        private SmartHandlerHolder<bool> hasOverlappedExposure, hasShortMode;
        private SmartSettableHandlerHolder<OverlappedExposureMode> mode;
        private SmartRangeIntHolder ms, lines;
        private SmartHandlerHolder<double> gap;
        /// <summary>
        /// Mode starts at None before any control is set; the capability flags, ranges and gap are
        /// built without an initial value.
        /// </summary>
        public OverlappedExposureControlHolder()
        {
            this.hasOverlappedExposure = new SmartHandlerHolder<bool>();
            this.hasShortMode = new SmartHandlerHolder<bool>();

            this.mode = new SmartSettableHandlerHolder<OverlappedExposureMode>(OverlappedExposureMode.None);
            this.ms = new SmartRangeIntHolder();
            this.lines = new SmartRangeIntHolder();
            this.gap = new SmartHandlerHolder<double>();
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(IOverlappedExposureControl control)
        {
            // Both branches cover all six members. A member added to the interface needs a line in
            // each, or the holder would stay partly bound to an earlier control.
            if(control == null)
            {
                this.hasOverlappedExposure.Clear();
                this.hasShortMode.Clear();
                this.mode.Clear();
                this.ms.Clear();
                this.lines.Clear();
                this.gap.Clear();
            }
            else
            {
                this.hasOverlappedExposure.SetHandler(control.HasOverlappedExposure);
                this.hasShortMode.SetHandler(control.HasShortMode);
                // Mode is the only member exposed as settable here, held in a
                // SmartSettableHandlerHolder bound to the control's own Mode.
                this.mode.SetHandler(control.Mode);
                this.ms.SetFrom(control.MS);
                this.lines.SetFrom(control.Lines);
                this.gap.SetHandler(control.Gap);
            }
        }

        #region IOverlappedExposureControl Members

        public ISmartHandler<bool> HasOverlappedExposure
        {
            get { return hasOverlappedExposure; }
        }

        public ISmartHandler<bool> HasShortMode
        {
            get { return hasShortMode; }
        }

        public ISetableSmartHandler<OverlappedExposureMode> Mode
        {
            get { return mode; }
        }

        public ISmartRangeInt MS
        {
            get { return ms; }
        }

        public ISmartRangeInt Lines
        {
            get { return lines; }
        }

        public ISmartHandler<double> Gap
        {
            get { return gap; }
        }
        #endregion
    }
}
