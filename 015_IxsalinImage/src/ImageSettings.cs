/*
 * Provides two implementations of the image display settings. ImageSettingsDetails owns its own
 * handlers with default values. ImageSettings holds the live handlers of the filter editor's
 * stretcher, colour balance and saturation filters. SetFrom on either copies values from a details
 * object, so on ImageSettings it changes the active filters directly.
 */
using System.Reflection;
namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageSettingsDetails : IImageSettingsDetails
    {
        public ImageSettingsDetails()
        {
            AutoRange = new Core.SmartHandler<bool>(false);
            AutoRangeType = new Core.SmartHandler<AutoRangeCalculatorType>(AutoRangeCalculatorType.Medium);

            // Range from 0.1 to 10.0 in steps of 0.1, starting at 2.5.
            NmrSD = Core.SmartRangeDouble.CreateLinear(0.1, 10.0, 2.5, 0.1);
            BoundToRange = new Core.SmartHandler<bool>(true);

            ColourBalType = new Core.SmartHandler<AutoColourBalanceCalculatorType>(ColourBalance.ColourBalanceTypeDefault);

            // Saturation and brightness both run from -100 to 100 in steps of 1, starting at 0.
            Saturation = Core.SmartRangeInt.CreateLinear(-100, 100, 0, 1);
            Brightness = Core.SmartRangeInt.CreateLinear(-100, 100, 0, 1);
        }
        public ImageSettingsDetails(IImageSettings details)
            : this()
        {
            SetFrom(details);
        }
        /// <summary>
        /// Copies values into the existing handlers, so anything listening to them sees each
        /// change; ranges are copied through their inner Value.
        /// </summary>
        public void SetFrom(IImageSettingsDetails details)
        {
            AutoRange.Value = details.AutoRange.Value;
            AutoRangeType.Value = details.AutoRangeType.Value;
            BoundToRange.Value = details.BoundToRange.Value;
            NmrSD.Value.Value = details.NmrSD.Value.Value;

            ColourBalType.Value = details.ColourBalType.Value;

            Saturation.Value.Value = details.Saturation.Value.Value;
            Brightness.Value.Value = details.Brightness.Value.Value;
        }
        public Core.ISetableSmartHandler<bool> AutoRange { get; private set; }
        public Core.ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; private set; }
        public Core.ISmartRangeDouble NmrSD { get; private set; }
        public Core.ISetableSmartHandler<bool> BoundToRange { get; private set; }
        public Core.ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalType { get; private set; }
        public Core.ISmartRangeInt Saturation { get; private set; }
        public Core.ISmartRangeInt Brightness { get; private set; }
    }
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageSettings : IImageSettings
    {
        /// <summary>
        /// Shares the editor's handler instances rather than copying values, so reads and writes
        /// through this object act on the filter editor.
        /// </summary>
        public ImageSettings(IImageFiltersEditor imageFilters)
        {
            AutoRange = imageFilters.PixelStretcher.AutoRange;
            AutoRangeType = imageFilters.PixelStretcher.AutoRangeType;
            BoundToRange = imageFilters.PixelStretcher.BoundToRange;
            NmrSD = imageFilters.PixelStretcher.NmrSD;
            ColourBalType = imageFilters.ColourBalance.ColourBalanceType;
            Saturation = imageFilters.Saturation.Saturation;
            Brightness = imageFilters.Saturation.Brightness;
        }
        public void SetFrom(IImageSettingsDetails details)
        {
            AutoRange.Value = details.AutoRange.Value;
            AutoRangeType.Value = details.AutoRangeType.Value;
            BoundToRange.Value = details.BoundToRange.Value;
            NmrSD.Value.Value = details.NmrSD.Value.Value;

            ColourBalType.Value = details.ColourBalType.Value;

            Saturation.Value.Value = details.Saturation.Value.Value;
            Brightness.Value.Value = details.Brightness.Value.Value;
        }
        public Core.ISetableSmartHandler<bool> AutoRange { get; private set; }
        public Core.ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; private set; }
        public Core.ISetableSmartHandler<bool> BoundToRange { get; private set; }
        public Core.ISmartRangeDouble NmrSD { get; private set; }
        public Core.ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalType { get; private set; }
        public Core.ISmartRangeInt Saturation { get; private set; }
        public Core.ISmartRangeInt Brightness { get; private set; }
    }
}
