/*
 * Builds the settings view model for IImageSettings and registers visibility functions with the
 * settings editor for BoundToRange, NmrSD, Saturation and Brightness.
 */
namespace Ixsalin.Image.VM
{
    using Ixsalin.Core;
    using Ixsalin.Core.VM;
    using System.Linq.Expressions;

    public class ImageSettingsVM : SettingsVMBase
    {
        public ImageSettingsVM(IImageSettings settings)
            : base(settings, true)
        {
            // only allow it to be settable if it is not on automatic!
            base.SettingsEditor.SetVisibilityFunction(() => settings.BoundToRange, false);
            // These calls differ only in the property picked by the lambda, so each further
            // setting needs its own call.
            base.SettingsEditor.SetVisibilityFunction(() => settings.NmrSD, false);
            base.SettingsEditor.SetVisibilityFunction(() => settings.Saturation, false);
            base.SettingsEditor.SetVisibilityFunction(() => settings.Brightness, false);
        }
    }
}
