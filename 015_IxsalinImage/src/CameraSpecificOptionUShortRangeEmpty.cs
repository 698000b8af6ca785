/*
 * Implements the ushort-range option for the case where no option exists. HasOption is the shared
 * always-false handler, and Value starts as SmartRangeInt.Empty.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionUShortRangeEmpty : ICameraSpecificOptionUShortRange
    {
        public CameraSpecificOptionUShortRangeEmpty()
        {
            this.Value = SmartRangeInt.Empty;
        }

        #region ICameraSpecificOptionUShortRange

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public Core.ISmartRangeInt Value 
        {
            // The public setter lets a caller replace the empty range after construction.
            get;
            set;
        }

        #endregion ICameraSpecificOptionUShortRange
    }
}
