/*
 * Declares a parameterless bool callback type named for settings item enablement.
 */
namespace Ixsalin.Core.Control
{
    public delegate bool SettingsEditorItemEnabledFunction();
}
