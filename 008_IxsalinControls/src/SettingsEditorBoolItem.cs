/*
 * Boolean settings item that keeps its own value in a field; the constructor sets value,
 * editability and visibility directly, so no change is reported for the initial state.
 */
namespace Ixsalin.Controls
{
    using System;

    public class SettingsEditorBoolItem : SettingsEditorItemBase, ISettingsEditorBoolItem
    {
        private bool value;

        public SettingsEditorBoolItem(string id, string title, EventHandler valueChangedHandler, bool value, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Bool, title, valueChangedHandler)
        {
            this.value = value;
            this.CanEdit = canEdit;
            this.IsVisible = isVisible;
        }

        private void SetValue(bool newValue)
        {
            // Writing the current value again returns here, so FireValueChanged runs only on a
            // real change, for example false to true.
            if (this.value == newValue)
            {
                return;
            }
            this.value = newValue;

            this.FireValueChanged();
        }

        public bool Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.SetValue(value);
            }
        }
    }
}
