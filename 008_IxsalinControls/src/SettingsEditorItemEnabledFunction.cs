namespace Ixsalin.Controls
{
    public delegate bool SettingsEditorItemEnabledFunction();
}
