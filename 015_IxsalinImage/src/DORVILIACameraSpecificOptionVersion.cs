/*
 * Reads a three-part version from a camera addressed by a uint handle. It uses getFunc, which
 * returns major, minor and patch, and the optional canSetFunc, which decides availability. Nothing
 * is written back and no listener is registered. SetHandle refreshes HasOption from canSetFunc
 * when one was supplied. It then reads the three parts if the option is available and otherwise
 * sets them to 0.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraSpecificOptionVersion : ICameraSpecificOptionVersion
    {
        private DORVILIAFunc3<ushort> getFunc;
        private DORVILIAFunc<bool> canSetFunc;
        private uint handle;
        private SmartHandler<int> maj;
        private SmartHandler<int> min;
        private SmartHandler<int> patch;
        private SmartHandler<bool> hasOption;

        public DORVILIACameraSpecificOptionVersion(DORVILIAFunc3<ushort> getFunc, DORVILIAFunc<bool> canSetFunc)
        {
            this.canSetFunc = canSetFunc;
            this.getFunc = getFunc;
            this.handle = 0;
            this.hasOption = new SmartHandler<bool>(false);
            this.maj = new SmartHandler<int>(0);
            this.min = new SmartHandler<int>(0);
            this.patch = new SmartHandler<int>(0);
        }

        public void SetHandle(uint handle)
        {
            this.handle = handle;
            // HasOption starts false and only canSetFunc can change it. With a null canSetFunc,
            // the version is therefore never read and stays 0.0.0.
            if (this.canSetFunc != null)
            {
                bool canSetOption;
                this.canSetFunc(this.handle, out canSetOption);
                this.hasOption.Value = canSetOption;
            }

            // Unlike the Artemis-based version option, HasOption is updated here before the parts
            // are read.
            if (this.hasOption.Value)
            {
                ushort maj;
                ushort min;
                ushort pa;
                this.getFunc(handle, out maj, out min, out pa);
                this.maj.Value = maj;
                this.min.Value = min;
                this.patch.Value = pa;
            }
            else
            {
                // The parts are set to 0 rather than cleared, so an unavailable option still
                // reports the values 0, 0 and 0.
                this.maj.Value = 0;
                this.min.Value = 0;
                this.patch.Value = 0;
            }
        }

        #region ICameraSpecificOptionVersion

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISmartHandler<int> Major
        {
            get { return this.maj; }
        }

        public ISmartHandler<int> Minor
        {
            get { return this.min; }
        }

        public ISmartHandler<int> Patch
        {
            get { return this.patch; }
        }

        #endregion ICameraSpecificOptionVersion
    }
}
