/*
 * Wraps one camera setting, addressed by a uint handle, as an observable value of type T. Three
 * delegates do the work: getFunc reads the value, setFunc writes it, and the optional canSetFunc
 * decides availability. SetHandle stores the handle, refreshes availability and reads the value
 * with isUpdating set. Later changes to Value reach the listener SendValue, which writes them
 * through setFunc. The two constructors differ in how availability is decided. One re-queries
 * canSetFunc on every SetHandle. The other fixes it at construction through canSet.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraSpecificOption<T> : BaseListener, ICameraSpecificOption<T>
    {
        private uint handle;
        private Func<uint, T, bool> setFunc;
        private DORVILIAFunc<T> getFunc;
        private DORVILIAFunc<bool> canSetFunc;
        private SmartHandler<bool> hasOption;
        private bool isUpdating;
        private bool canSet;

        public DORVILIACameraSpecificOption(Func<uint, T, bool> setFunc, DORVILIAFunc<T> getFunc, DORVILIAFunc<bool> canSetFunc)
        {
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.canSetFunc = canSetFunc;
            this.handle = 0;
            // HasOption starts false here and becomes meaningful only after SetHandle queries
            // canSetFunc.
            this.hasOption = new SmartHandler<bool>(false);
            this.Value = new SmartHandler<T>(default(T));

            this.AddListen(this.Value, SendValue);
        }

        public DORVILIACameraSpecificOption(Func<uint, T, bool> setFunc, DORVILIAFunc<T> getFunc, bool canSet = true)
        {
            this.setFunc = setFunc;
            this.getFunc = getFunc;
            this.canSet = canSet;
            this.handle = 0;
            // canSetFunc stays null with this constructor, so HasOption keeps this initial value
            // and is never re-queried.
            this.hasOption = new SmartHandler<bool>(canSet);
            this.Value = new SmartHandler<T>(default(T));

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
            // With the first constructor, canSet is false, so only canSetFunc's answer counts.
            // With the second, both terms equal canSet. For example, canSet false resets Value to
            // default(T) without calling getFunc.
            if(this.hasOption.Value || this.canSet)
            {
                T val;
                this.getFunc(this.handle, out val);
                this.Value.Value = val;
            }
            else
            {
                this.Value.Value = default(T);
            }
            this.isUpdating = false;
        }

        private void SendValue()
        {
            // A handle of 0 is treated as no camera, so changes made before SetHandle are not
            // written.
            if (this.handle == 0 || this.isUpdating)
            {
                return;
            }
            this.setFunc(this.handle, this.Value.Value);
        }


        #region ICameraSpecificOption

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISetableSmartHandler<T> Value 
        {
           get;
           private set;
        }

        #endregion ICameraSpecificOption
    }
}
