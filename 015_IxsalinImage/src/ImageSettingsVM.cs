/*
 * Configures the image display settings panel. The manual black and white levels are hidden, the
 * auto-range options appear only while auto-ranging is enabled, and the colour controls appear
 * only once a colour image has reached the image filter. Tooltips for the auto-range settings come
 * from a static dictionary that is handed to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class ImageSettingsVM : SettingsVMBase
    {
        public ImageSettingsVM(IImageSettings imageSettings, IImageFilter imageFilter)
            : base(imageSettings, true, GenerateTooltips())
        {
            // Shared by NmrSD and BoundToRange; for example, AutoRange true with AutoRangeType
            // Medium yields false, which hides both.
            Func<bool> boundToVisibility = () =>
                {
                    return imageSettings.AutoRange.Value == true &&
                        imageSettings.AutoRangeType.Value == AutoRangeCalculatorType.MeanSD;
                };

            // hide the basic black/white levels
            settingsEditor.SetVisibilityFunction("BlackLevel", () =>
            {
                return false;
            });
            settingsEditor.SetVisibilityFunction("WhiteLevel", () =>
            {
                return false;
            });

            settingsEditor.SetVisibilityFunction("AutoRangeType", () =>
                {
                    return imageSettings.AutoRange.Value == true;
                });
            settingsEditor.SetVisibilityFunction("NmrSD", boundToVisibility);
            settingsEditor.SetVisibilityFunction("BoundToRange", boundToVisibility);
            settingsEditor.SetRangeControlDisplayType("NmrSD", RangeControlValueDisplayType.Text);

            // Starts false, so ColourBalType, Saturation and Brightness stay hidden until a
            // pre-filter image arrives and the listener below sets this value.
            ISetableSmartHandler<bool> hasColourImage = new SmartHandler<bool>(false);
            settingsEditor.SetVisibilityFunction("ColourBalType", hasColourImage);
            settingsEditor.SetVisibilityFunction("Saturation", hasColourImage);
            settingsEditor.SetVisibilityFunction("Brightness", hasColourImage);

            AddListen(imageFilter.PreFilterImage, i =>
            {
                // A missing image counts as not colour and hides the colour controls again.
                hasColourImage.Value = i.Image != null && i.Image.Type == ImageType.Colour;
            });

            // AutoRangeType feeds boundToVisibility, so any change to it triggers RefreshValues on
            // the editor.
            AddListen(imageSettings.AutoRangeType, SettingsEditor.RefreshValues, false);
        }

        /// <summary>
        /// Keys are setting names, the same strings that the visibility calls above use.
        /// </summary>
        private static Dictionary<string, string> GenerateTooltips()
        {
            return new Dictionary<string, string>() { 
                { "AutoRange", "Automatically update the histogram settings as new images arrive."},
                { "AutoRangeType", "Choose the range of the histogram as it automatically updates.\nMeanSD: Finds the average pixel value and then places the black/white level a number of" +
                        "standard deviations away from the average.\n"},
                { "NmrSD", "The number of standard deviations away from the mean pixel value that we place the black/white levels on the histogram" },
                { "BoundToRange", "If the chosen standard deviation pushes the black/white level outside of the pixel data the levels are clamped back to the min/max pixel values." }, 
                };
        }
    }
}
