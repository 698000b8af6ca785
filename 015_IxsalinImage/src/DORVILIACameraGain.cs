/*
 * Holds gain and offset settings as range holders that start empty, with a gain-control flag that
 * starts false. SetGain sends the current gain value to the DLL as a gain mode, and only does so
 * once a non-zero handle is stored.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraGain : BaseListener, ICameraGain
    {
        private Core.DORVILIA.IQSIDLL dll;
        /// <summary>
        /// Starts at zero. SetGain does nothing while it stays zero.
        /// </summary>
        private uint handle;

        private SmartHandler<Boolean> hasGainControl;
        private SmartRangeIntHolder gain;
        private SmartRangeIntHolder previewGain;
        private SmartRangeIntHolder offset;
        private SmartRangeIntHolder previewOffset;

        public DORVILIACameraGain(Core.DORVILIA.IQSIDLL dll)
        {
            this.dll = dll;
            this.hasGainControl = new SmartHandler<Boolean>(false);
            this.handle = 0;
            // Each range starts as an empty range inside a holder, so the properties never return
            // null.
            this.gain = new SmartRangeIntHolder(new SmartRangeIntEmpty());
            this.previewGain = new SmartRangeIntHolder(new SmartRangeIntEmpty());
            this.offset = new SmartRangeIntHolder(new SmartRangeIntEmpty());
            this.previewOffset = new SmartRangeIntHolder(new SmartRangeIntEmpty());
        }

        /// <summary>
        /// The gain range value is cast directly to the DLL gain-mode enum, so each integer value
        /// is sent as a mode number.
        /// </summary>
        private void SetGain()
        {
            if (this.handle == 0)
            {
                return;
            }
            this.dll.SetGainMode(handle, (Core.DORVILIA.DORVILIA_GainMode)this.Gain.Value.Value);
        }

        public void SetHandle(UInt32 handle)
        {
        }

        #region Implementation of ICameraGain
        public ISmartHandler<Boolean> HasGainControl
        {
            get
            {
                return this.hasGainControl;
            }
        }

        public ISmartRangeInt Gain
        {
            get
            {
                return this.gain;
            }
        }
        /// <summary>
        /// Gets the preview gain.
        /// </summary>
        /// <value>The preview gain.</value>
        public ISmartRangeInt PreviewGain
        {
            get
            {
                return this.previewGain;
            }
        }

        public ISmartRangeInt Offset
        {
            get
            {
                return this.offset;
            }
        }
        /// <summary>
        /// Gets the preview offset.
        /// </summary>
        /// <value>The preview offset.</value>
        public ISmartRangeInt PreviewOffset
        {
            get
            {
                return this.previewOffset;
            }
        }
        #endregion
    }
}
