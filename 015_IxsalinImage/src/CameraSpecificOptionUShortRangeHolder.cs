/*
 * Gives callers a fixed pair of handlers that can be re-pointed at any ushort-range option. Set
 * binds the HasOption holder to the source's handler and fills the range holder from the source's
 * Value. Set(null) resets both. Because the properties return the holders themselves, references
 * taken from this object stay the same when the underlying option is swapped.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionUShortRangeHolder : ICameraSpecificOptionUShortRange
    {
        private SmartHandlerHolder<bool> hasOption;
        private SmartRangeIntHolder value;

        public CameraSpecificOptionUShortRangeHolder()
        {
            this.hasOption = new SmartHandlerHolder<bool>();
            this.value = new SmartRangeIntHolder();
        }

        public void Clear()
        {
            // Clear goes through Set(null) so both reset paths share the same branch.
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionUShortRange option)
        {
            if (option == null)
            {
                this.hasOption.Clear();
                this.value.Clear();
                return;
            }

            this.hasOption.SetHandler(option.HasOption);
            // SetFrom on the range holder takes the source range, whereas HasOption is bound with
            // SetHandler.
            this.value.SetFrom(option.Value);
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
