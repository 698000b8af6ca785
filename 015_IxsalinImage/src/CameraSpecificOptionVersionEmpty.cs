/*
 * Implements the version option for the case where none exists. HasOption is always false, and
 * each instance gets its own Major, Minor and Patch handlers, fixed at 0.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionVersionEmpty : ICameraSpecificOptionVersion
    {
        public CameraSpecificOptionVersionEmpty()
        {
            // The setters are private, so these zero handlers are never replaced after
            // construction.
            this.Major = new SmartHandler<int>(0);
            this.Minor = new SmartHandler<int>(0);
            this.Patch = new SmartHandler<int>(0);
        }

        #region ICameraSpecificOptionVersion

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<int> Major 
        {
            get;
            private set;
        }

        public ISmartHandler<int> Minor 
        {
            get;
            private set;
        }

        public ISmartHandler<int> Patch 
        {
            get;
            private set;
        }

        #endregion ICameraSpecificOptionVersion
    }
}
