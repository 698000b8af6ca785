/*
 * Exposes one ushort camera setting, addressed by a uint handle, as an integer range. HasOption is
 * always true. The range limits come from the caller of SetHandle, not from the device, and only
 * the current value is read through getFunc. Changes to the range's inner value trigger SendValue,
 * which writes the value through setFunc once a non-zero handle is set.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraSpecificOptionUShortRange : BaseListener, ICameraSpecificOptionUShortRange
    {
        private uint handle;
        private Func<uint, ushort, bool> setFunc;
        private DORVILIAFunc<ushort> getFunc;
        private SmartHandler<bool> hasOption = new SmartHandler<bool>(true);
        private SmartRangeIntHolder value = new SmartRangeIntHolder(); 

        public DORVILIACameraSpecificOptionUShortRange(Func<uint, ushort, bool> setFunc, DORVILIAFunc<ushort> getFunc)
        {
            this.setFunc = setFunc;
            this.getFunc = getFunc;

            // The listener is on the range's inner value handler, so only position changes trigger
            // a write.
            this.AddListen(this.Value.Value, SendValue);
        }

        public void SetHandle(uint handle, int min, int max)
        {
            this.handle = handle;
            ushort val;
            this.getFunc(handle, out val);
            // For example, SetHandle(h, 0, 100) with a read value of 40 gives a linear 0..100
            // range positioned at 40.
            this.value.SetFrom(SmartRangeInt.CreateLinear(min, max, val));
        }

        private void SendValue()
        {
            if (this.handle == 0)
            {
                return;
            }
            // The range holds an int while setFunc takes a ushort, so the value is narrowed by a
            // cast. In an unchecked context, 70000 would become 4464.
            this.setFunc(this.handle, (ushort)this.Value.Value.Value);
        }


        #region ICameraSpecificOptionUShortRange

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public Core.ISmartRangeInt Value 
        {
            get { return this.value; }
        }

        #endregion ICameraSpecificOptionUShortRange
    }
}
