/*
 * Sets up the image settings view model: the image settings go to the base class, the filter is
 * kept, and the settings editor is told when each entry is visible. Some entries are hidden
 * outright, KM.Range follows the auto-range flag, and the KM.OtherMinMax group appears only for
 * average-type auto-range. KM.Adjustment, KM.Delta and KM.Defect share one handler built from the
 * filter's auto-range value.
 */
#region Using directives

using System;
using Ixsalin.Controls;
using Ixsalin.Core;
using Ixsalin.Image;

#endregion

namespace Ixsalin.View
{
    public partial class ImageSettingsVM : SettingsVMBase
    {
        public ImageSettingsVM(IImageSettings imageSettings, IImageFilter imageFilter)
            : base(imageSettings)
        {
            this.imageFilter = imageFilter;

            // One delegate is used for both "other" entries, so they always appear and disappear
            // together.
            Func<bool> visibilityOtherGroup =
                () => (imageSettings.AutoRange && imageSettings.AutoRangeType == AutoRangeCalculatorType.Average);


            // Returning false hides these entries no matter what the settings hold.
            var rangeTypeSetting =
                settingsEditor.SetVisibilityFunction(NM.BindRange.MinMax, () => false);
            settingsEditor.SetVisibilityFunction(KM.DisplayRangeValueType, () => false);
            settingsEditor.SetVisibilityFunction(KM.Range, () => imageSettings.AutoRange);
            settingsEditor.SetVisibilityFunction(KM.OtherMinMax, visibilityOtherGroup);
            var otherRangeTypeSetting =
                settingsEditor.SetVisibilityFunction(KM.OtherRangeValueType, visibilityOtherGroup);
                
            settingsEditor.SetRangeControlDisplayType(KM.OtherMinMax, RangeControlValueDisplayType.WithMinMax);

            // The handler ignores its argument and asks ImageFilterHelper.ShowDefaultSettings
            // about the current filter.
            var defaultVisibility = CreateSmartBoolHandler(imageFilter.AutoRange,
                (i) => ImageFilterHelper.ShowDefaultSettings(imageFilter));

            settingsEditor.SetVisibilityFunction(KM.Adjustment, defaultVisibility);
            settingsEditor.SetVisibilityFunction(KM.Delta, defaultVisibility);
            settingsEditor.SetVisibilityFunction(KM.Defect, defaultVisibility);                
        }
    }
}
