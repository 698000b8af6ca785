/*
 * Exposes a camera's gain and offset, for normal and preview mode, as integer ranges and writes
 * user changes back through IArtemisDLL. SetHandle asks the device whether it has gain control
 * and, if so, loads the four current values into ranges. The listeners added in the constructor
 * then send a mode's gain and offset pair to the device whenever either of its two values changes.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraGain : BaseListener, ICameraGain
    {
        private IArtemisDLL dll;
        private IntPtr handle;

        private SmartHandler<bool> hasGainControl;

        private SmartRangeIntHolder gain;
        private SmartRangeIntHolder previewGain;
        private SmartRangeIntHolder offset;
        private SmartRangeIntHolder previewOffset;

        public CameraGain(IArtemisDLL dll)
        {
            this.dll = dll;

            hasGainControl = new SmartHandler<bool>(false);
            gain = new SmartRangeIntHolder(new SmartRangeIntEmpty());
            previewGain = new SmartRangeIntHolder(new SmartRangeIntEmpty());
            offset = new SmartRangeIntHolder(new SmartRangeIntEmpty());
            previewOffset = new SmartRangeIntHolder(new SmartRangeIntEmpty());

            // Changing either gain or offset resends both values of that mode, because the DLL
            // call takes them as a pair.
            AddListen(Gain.Value, () => SetGain(false), false);
            AddListen(Offset.Value, () => SetGain(false), false);
            AddListen(PreviewGain.Value, () => SetGain(true), false);
            AddListen(PreviewOffset.Value, () => SetGain(true), false);
        }

        private void SetGain(bool isPreview)
        {
            // Writes are skipped while no handle is stored, including while SetHandle is loading
            // values.
            if (handle == IntPtr.Zero) return;
            if (isPreview) dll.SetGain(handle, true, PreviewGain.Value.Value, PreviewOffset.Value.Value);
            else dll.SetGain(handle, false, Gain.Value.Value, Offset.Value.Value);
        }

        public void SetHandle(IntPtr handle)
        {
            hasGainControl.Value = new SmartHandler<bool>(dll.HasGain(handle));

            if (HasGainControl.Value)
            {
                int gain;
                int offset;
                dll.GetGain(handle, false, out gain, out offset);

                int prevGain;
                int prevOffset;
                dll.GetGain(handle, true, out prevGain, out prevOffset);

                // Zeroed while the ranges are replaced, so the listeners do not echo the loaded
                // values back to the device.
                this.handle = IntPtr.Zero;

                // Gain ranges are built from 0 and 63 and offset ranges from 1 and 512, each with
                // the value read from the camera and 1 as the last argument.
                this.gain.SetFrom(SmartRangeInt.CreateLinear(0, 63, gain, 1));
                this.offset.SetFrom(SmartRangeInt.CreateLinear(1, 512, offset, 1));

                this.previewGain.SetFrom(SmartRangeInt.CreateLinear(0, 63, prevGain, 1));
                this.previewOffset.SetFrom(SmartRangeInt.CreateLinear(1, 512, prevOffset, 1));

                this.handle = handle;
            }
            else
            {
                // Without gain control the handle stays zero, so later edits to the ranges are not
                // sent.
                this.handle = IntPtr.Zero;

                this.gain.SetFrom(new SmartRangeIntEmpty());
                this.offset.SetFrom(new SmartRangeIntEmpty());
                this.previewGain.SetFrom(new SmartRangeIntEmpty());
                this.previewOffset.SetFrom(new SmartRangeIntEmpty());
            }
        }

        public ISmartHandler<bool> HasGainControl { get { return hasGainControl; } }

        public ISmartRangeInt Gain { get { return gain; } }
        public ISmartRangeInt PreviewGain { get { return previewGain; } }

        public ISmartRangeInt Offset { get { return offset; } }
        public ISmartRangeInt PreviewOffset { get { return previewOffset; } }
    }
}
