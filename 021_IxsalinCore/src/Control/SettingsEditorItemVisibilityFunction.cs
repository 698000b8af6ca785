/*
 * Declares a parameterless bool callback type named for settings item visibility.
 */
namespace Ixsalin.Core.Control
{
    public delegate bool SettingsEditorItemVisibilityFunction();
}
