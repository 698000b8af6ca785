/*
 * Exposes a settings editor over camera settings, with one choice item bound to the settings
 * themselves and three text items bound to the camera details object, which is read once at
 * construction. Shutdown only forwards to the editor.
 */
namespace Ixsalin.View
{
    using Ixsalin.Controls;
    using Ixsalin.Core;

    public partial class CameraSettingsVM : ViewModelBase
    {
        public CameraSettingsVM(Ixsalin.Core.ICameraSettings settings)
        {
            this.settings = settings;
            ICameraDetails details = settings.Details;
            this.settingsEditor = new Ixsalin.Controls.SettingsEditor(settings, false);

            this.settingsEditor.AddChoiceItem<IAvailableCamera>(Strings.Get(639), settings, Strings.Get(652));
            ISettingsEditorTextItem textItem = this.settingsEditor.AddTextItem(Strings.Get(667), details, Strings.Get(667), true);
            this.settingsEditor.AddTextItem(Strings.Get(692), details, Strings.Get(692), true);
            ISettingsEditorTextItem item2 = this.settingsEditor.AddTextItem(Strings.Get(715), details, Strings.Get(715), true);
        }

        public void Shutdown()
        {
            this.settingsEditor.Shutdown();
        }

        public Ixsalin.Controls.SettingsEditor SettingsEditor
        {
            get { return this.settingsEditor; }
        }
    }
}
