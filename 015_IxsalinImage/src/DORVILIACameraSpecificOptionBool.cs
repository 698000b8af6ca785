/*
 * Wraps one boolean camera setting, addressed by a uint handle. It uses delegates to read
 * (getFunc), write (setFunc) and, optionally, test availability (canSetFunc). SetHandle stores the
 * handle and, when canSetFunc exists, refreshes HasOption from it. It then reads the value while
 * isUpdating is set, so SendValue does not push it straight back. After that, changes to Value are
 * written through setFunc as long as the handle is non-zero. The second constructor fixes
 * availability through canSet instead of querying it.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraSpecificOptionBool : BaseListener, ICameraSpecificOptionBool
    {
        private uint handle;
        private Func<uint, bool, bool> setFunc;
        private DORVILIAFunc<bool> getFunc;
        private DORVILIAFunc<bool> canSetFunc;
        private SmartHandler<bool> hasOption;
        private bool isUpdating;
        private bool canSet;

        public DORVILIACameraSpecificOptionBool(Func<uint, bool, bool> setFunc, DORVILIAFunc<bool> getFunc, DORVILIAFunc<bool> canSetFunc)
        {
            this.canSetFunc = canSetFunc;
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.handle = 0;
            this.hasOption = new SmartHandler<bool>(false);
            // Value starts false and stays false until a SetHandle call finds the option
            // available.
            this.Value = new SmartHandler<bool>(false);

            this.AddListen(this.Value, SendValue);
        }

        public DORVILIACameraSpecificOptionBool(Func<uint, bool, bool> setFunc, DORVILIAFunc<bool> getFunc, bool canSet = true)
        {
            this.canSet = canSet;
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.handle = 0;
            // HasOption is seeded from canSet because no canSetFunc exists to update it later.
            this.hasOption = new SmartHandler<bool>(canSet);
            this.Value = new SmartHandler<bool>(false);

            this.AddListen(this.Value, SendValue);
        }

        public void SetHandle(uint handle)
        {
            this.handle = handle;
            if (this.canSetFunc != null)
            {
                bool canSetOption;
                this.canSetFunc(this.handle, out canSetOption);
                this.hasOption.Value = canSetOption;
            }

            this.isUpdating = true;
            // With canSetFunc supplied, canSet is false and the query decides. Without it,
            // HasOption equals canSet, so the condition is just canSet.
            if(this.hasOption.Value || this.canSet)
            {
                bool val;
                this.getFunc(this.handle, out val);
                this.Value.Value = val;
            }
            else
            {
                // An unavailable option is shown as false rather than keeping the value from a
                // previous handle.
                this.Value.Value = false;
            }
            this.isUpdating = false;
        }

        private void SendValue()
        {
            // Handle 0 means no camera; isUpdating means the value was just read from the camera.
            if (this.handle == 0 || this.isUpdating)
            {
                return;
            }
            this.setFunc(this.handle, this.Value.Value);
        }


        #region ICameraSpecificOptionBool

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISetableSmartHandler<bool> Value 
        {
            get;
            private set;
        }

        #endregion ICameraSpecificOptionBool
    }
}
