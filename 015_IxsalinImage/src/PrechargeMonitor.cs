/*
 * Reads a camera's precharge value through IArtemisDLL: once in SetHandle, then from a repeating
 * Cycle registered with an interval of 1000. Cycle queries the library only when the device
 * reports a precharge monitor and AllowUpdates is true; AllowUpdates starts false.
 */
using Ixsalin.Core;
using System;
namespace Ixsalin.Image
{
    public class PrechargeMonitor : BaseTimeListener, IPrechargeMonitor
    {
        private IntPtr handle;
        private IArtemisDLL dll;
        private SmartHandler<bool> hasPrechargeMonitor;
        private SmartHandler<int> precharge;

        public PrechargeMonitor(ITimingHelper timing, IArtemisDLL dll)
            : base(timing)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            this.hasPrechargeMonitor = new SmartHandler<bool>();
            this.precharge = new SmartHandler<int>();
            this.AllowUpdates = new SmartHandler<bool>(false);
            this.AddRepeat(Cycle, "PrechargeMonitor-Cycle", 1000);
        }

        private void Cycle()
        {
            // Both checks come before any library call, so the handle is not used here until
            // SetHandle finds support and a caller enables AllowUpdates.
            if (!this.hasPrechargeMonitor.Value || !this.AllowUpdates.Value)
            {
                return;
            }
            Int32 precharge;
            // A failed read leaves the previous precharge value in place.
            if(dll.GetPrecharge(this.handle, out precharge))
            {
                this.precharge.Value = precharge;
            }
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            // Without a monitor the value is reset to 0. With one, a failed initial read leaves
            // the value unchanged.
            this.hasPrechargeMonitor.Value = this.dll.HasPrechargeMonitor(handle);
            if (this.hasPrechargeMonitor.Value)
            {
                Int32 precharge;
                if (dll.GetPrecharge(handle, out precharge))
                {
                    this.precharge.Value = precharge;
                    return;
                }
            }
            else
            {
                this.precharge.Value = 0;
            }
        }

        #region IPrechargeMonitor Members

        public ISmartHandler<bool> HasPrechargeMonitor
        {
            get { return this.hasPrechargeMonitor; }
        }

        public ISmartHandler<int> Precharge
        {
            get { return this.precharge; }
        }

        /// <summary>
        /// Publicly settable, so callers may replace the handler itself as well as its value; Cycle
        /// reads whichever handler is current.
        /// </summary>
        public ISetableSmartHandler<bool> AllowUpdates
        {
            get;
            set;
        }
        #endregion
    }
}
