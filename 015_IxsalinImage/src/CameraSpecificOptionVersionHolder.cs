/*
 * Gives callers four stable handlers (HasOption, Major, Minor and Patch) that can be re-pointed at
 * any version option. Set binds each holder to the matching handler of the source option, and
 * Set(null) or Clear resets all four holders. The properties return the holders themselves, so
 * anyone holding them keeps valid references while the underlying option changes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionVersionHolder : ICameraSpecificOptionVersion
    {
        private SmartHandlerHolder<bool> hasOption;
        private SmartHandlerHolder<int> major;
        private SmartHandlerHolder<int> minor;
        private SmartHandlerHolder<int> patch;


        public CameraSpecificOptionVersionHolder()
        {
            this.hasOption = new SmartHandlerHolder<bool>();
            this.major = new SmartHandlerHolder<int>();
            this.minor = new SmartHandlerHolder<int>();
            this.patch = new SmartHandlerHolder<int>();
        }

        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Each holder is bound to the source's handler with SetHandler, not given a copy of its
        /// value. Because of this, changes on the source handlers are what the holder exposes
        /// afterwards.
        /// </summary>
        public void Set(ICameraSpecificOptionVersion option)
        {
            if (option == null)
            {
                // All four holders are cleared together, so no part keeps a binding to an option
                // that is no longer set.
                this.hasOption.Clear();
                this.major.Clear();
                this.minor.Clear();
                this.patch.Clear();
                return;
            }

            // HasOption is rebound first, before the three parts.
            this.hasOption.SetHandler(option.HasOption);
            this.major.SetHandler(option.Major);
            this.minor.SetHandler(option.Minor);
            this.patch.SetHandler(option.Patch);
        }


        #region ICameraSpecificOptionVersion

        public ISmartHandler<bool> HasOption 
        {
            get { return this.hasOption; }
        }

        public ISmartHandler<int> Major 
        {
            get { return this.major; }
        }

        public ISmartHandler<int> Minor 
        {
            get { return this.minor; }
        }

        public ISmartHandler<int> Patch 
        {
            get { return this.patch; }
        }

        #endregion ICameraSpecificOptionVersion
    }
}
