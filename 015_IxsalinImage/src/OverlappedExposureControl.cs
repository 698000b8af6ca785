/*
 * Drives a camera's overlapped-exposure settings through IArtemisDLL calls for one device handle.
 * SetHandle stores the handle and asks the library whether the mode and its short variant are
 * supported; until then the handle is IntPtr.Zero. Changes to Mode, MS or Lines trigger
 * SendValues, which pushes the setting the current mode uses. UpdateGap reads the gap from the
 * library on demand.
 */
using Ixsalin.Core;
using System;
namespace Ixsalin.Image
{
    public class OverlappedExposureControl : BaseListener, IOverlappedExposureControl
    {
        /// <summary>
        /// Passed to every library call. It stays IntPtr.Zero until SetHandle runs, so value
        /// changes before that go to a zero handle.
        /// </summary>
        private IntPtr handle;
        private IArtemisDLL dll;
        private SmartHandler<bool> hasOverlappedExposure;
        private SmartHandler<bool> hasShortMode;
        private SmartHandler<double> gap;
        public OverlappedExposureControl(IArtemisDLL dll)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            this.hasOverlappedExposure = new SmartHandler<bool>(false);
            this.hasShortMode = new SmartHandler<bool>(false);
            this.gap = new SmartHandler<double>(0);

            this.Mode = new SmartHandler<OverlappedExposureMode>(OverlappedExposureMode.None);
            // Both ranges are created with CreateLinear(0, 10000, 0, 1).
            this.MS = SmartRangeInt.CreateLinear(0, 10000, 0, 1);
            this.Lines = SmartRangeInt.CreateLinear(0, 10000, 0, 1);
             
            // All three triggers run the same method, so changing MS while Mode is Lines calls
            // SetOverlappedLines with the current Lines value.
            this.AddListen(this.Mode, SendValues);
            this.AddListen(this.MS.Value, SendValues);
            this.AddListen(this.Lines.Value, SendValues);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            bool isShort;
            // isShort comes from this call and is stored whatever the call returns.
            this.hasOverlappedExposure.Value = this.dll.HasOverlappedExposure(handle, out isShort);
            this.hasShortMode.Value = isShort;
        }

        /// <summary>
        /// The gap is not refreshed on its own; callers decide when to read it.
        /// </summary>
        public void UpdateGap()
        {
            this.gap.Value = this.dll.GetOverlappedGap(this.handle);
        }

        private void SendValues()
        {
            switch(this.Mode.Value)
            {
                case OverlappedExposureMode.None:
                    this.dll.SetOverlappedNone(this.handle);
                    break;
                case OverlappedExposureMode.MS:
                    // The integer MS value is converted to Single for the library call.
                    this.dll.SetOverlappedMS(this.handle, (Single)this.MS.Value.Value);
                    break;
                case OverlappedExposureMode.Lines:
                    this.dll.SetOverlappedLines(this.handle, this.Lines.Value.Value);
                    break;
            }
        }

        #region IOverlappedExposureControl Members

        public ISmartHandler<bool> HasOverlappedExposure
        {
            get { return this.hasOverlappedExposure; }
        }

        public ISmartHandler<bool> HasShortMode
        {
            get { return this.hasShortMode; }
        }

        public ISetableSmartHandler<OverlappedExposureMode> Mode
        {
            get;
            private set;
        }

        public ISmartRangeInt MS
        {
            get;
            private set;
        }

        public ISmartRangeInt Lines
        {
            get;
            private set;
        }

        public ISmartHandler<double> Gap
        {
            get { return gap; }
        }
        #endregion
    }
}
