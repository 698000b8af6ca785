/*
 * Sets visibility rules for image-setting items on top of the base editor. Two items are always
 * hidden, one shows whenever AutoRange is on, and two share a rule that needs AutoRange together
 * with the histogram calculator. The colour-balance rule depends on the image container rather
 * than the settings, so its asserter is kept and Perform is called on it at every ImageUpdated
 * event; DoShutdown detaches that handler.
 */
namespace Ixsalin.View
{
    using Ixsalin.Controls;
    using Ixsalin.Core;
    using System;

    public partial class ImageSettingsVM : SettingsVMBase
    {
        public ImageSettingsVM(Ixsalin.Core.IImageSettings imageSettings, IImageContainer imageContainer) : base(imageSettings, true)
        {
            this.imageContainer = imageContainer;
            // The lambdas capture imageSettings and imageContainer and read them at each check, so
            // their results follow current values.
            SettingsEditorItemVisibilityFunction histogramAutoRange = () => imageSettings.AutoRange && imageSettings.AutoRangeType == AutoRangeCalculatorType.Histogram;
            IVisibilityAsserter asserter = base.settingsEditor.SetVisibilityFunction(Strings.Get(1187), () => false);
            IVisibilityAsserter asserter2 = base.settingsEditor.SetVisibilityFunction(Strings.Get(1208), () => false);
            IVisibilityAsserter asserter3 = base.settingsEditor.SetVisibilityFunction(Strings.Get(1229), () => imageSettings.AutoRange);
            IVisibilityAsserter asserter4 = base.settingsEditor.SetVisibilityFunction(Strings.Get(1256), histogramAutoRange);
            base.settingsEditor.SetVisibilityFunction(Strings.Get(1267), histogramAutoRange);
            this.colourBalanceTypeVisibility = base.settingsEditor.SetVisibilityFunction(Strings.Get(1292), () => ImageContainerHelper.IsColour(imageContainer));
            this.imageContainer.ImageUpdated += new EventHandler(this.OnImageContainerImageUpdated);
        }

        protected override void DoShutdown()
        {
            this.imageContainer.ImageUpdated -= new EventHandler(this.OnImageContainerImageUpdated);
        }

        private void OnImageContainerImageUpdated(object sender, EventArgs e)
        {
            this.colourBalanceTypeVisibility.Perform();
        }
    }
}
