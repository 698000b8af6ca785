namespace Ixsalin.Controls
{
    public delegate bool SettingsEditorItemVisibilityFunction();
}
