/*
 * Builds the advanced-settings editor through the base view model, then hides the items keyed by
 * Strings.Get(192) and Strings.Get(213) by giving each a visibility function that returns false.
 */
namespace Ixsalin.View
{
    using Ixsalin.Controls;
    using Ixsalin.Core;

    public class AdvancedSettingsVM : SettingsVMBase
    {
        public AdvancedSettingsVM(IAdvancedSettings settings) : base(settings, true)
        {
            SettingsEditor editor = base.settingsEditor;

            IVisibilityAsserter asserter = editor.SetVisibilityFunction(Strings.Get(192), delegate {
                return false;
             });
            IVisibilityAsserter asserter2 = editor.SetVisibilityFunction(Strings.Get(213), delegate
            {
                return false;
             });
        }
    }
}
