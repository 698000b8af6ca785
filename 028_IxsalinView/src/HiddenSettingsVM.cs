/*
 * Wraps hidden settings in a settings editor whose item keyed by Strings.Get(769) is always
 * hidden, and turns each Updated event from the settings into a property-changed notification;
 * ShowHiddenSettings reads straight through to the settings.
 */
namespace Ixsalin.View
{
    using Ixsalin.Controls;
    using Ixsalin.Core;
    using System;

    public partial class HiddenSettingsVM : ViewModelBase
    {
        public HiddenSettingsVM(Ixsalin.Core.IHiddenSettings settings)
        {
            this.hiddenSettings = settings;
            this.settingsEditor = new Ixsalin.Controls.SettingsEditor(settings, true);
            this.settingsEditor.SetVisibilityFunction(Strings.Get(769), NeverVisible);
            this.hiddenSettings.Updated += new EventHandler(this.OnHiddenSettingsUpdated);
        }

        public void Shutdown()
        {
            // A new delegate for the same method and instance compares equal, so this detaches the
            // handler added in the constructor.
            this.hiddenSettings.Updated -= new EventHandler(this.OnHiddenSettingsUpdated);
            this.settingsEditor.Shutdown();
        }

        private void OnHiddenSettingsUpdated(object sender, EventArgs e)
        {
            base.RaisePropertyChanged(Strings.Get(732), null);
        }

        private static bool NeverVisible()
        {
            return false;
        }

        public bool ShowHiddenSettings
        {
            get { return this.hiddenSettings.ShowHiddenSettings; }
        }

        public ISettingsEditor SettingsEditor
        {
            get { return this.settingsEditor; }
        }
    }
}
