/*
 * Holds plain default values for image settings: auto-range off with the full-range type, a value
 * holder seeded with the stretch controller's default gamma, bound-to-range on, and the
 * auto-adjust colour balance type.
 */
using App.Imaging;

namespace Ixsalin.Core
{
    // See inherited interface documentation.
    public class ImageSettingsDetails : SettingsDetailsBase<IImageSettingsDetails>, IImageSettingsDetails
    {
        // See inherited documentation.
        public ImageSettingsDetails()
        {
            AutoRange = false;
            AutoRangeType = AutoRangeCalculatorType.FullRange;
            // NmrSD has no setter, so this holder is created once here and cannot be replaced
            // after construction.
            nmrSD = new NmrSettings(StretchController.defaultGamma);
            BoundToRange = true;
            ColourBalType = AutoColourBalanceCalculatorType.AutoAdjust;
        }
        // See inherited documentation.
        public bool AutoRange
        {
            get;
            set;
        }
        // See inherited documentation.
        public AutoRangeCalculatorType AutoRangeType
        {
            get;
            set;
        }
        // See inherited documentation.
        public IValueHolder NmrSD
        {
            get
            {
                return nmrSD;
            }
        }
        // See inherited documentation.
        public bool BoundToRange
        {
            get;
            set;
        }
        // See inherited documentation.
        public AutoColourBalanceCalculatorType ColourBalType
        {
            get;
            set;
        }
        #region Private fields
        private IValueHolder nmrSD;
        #endregion
    }
}
