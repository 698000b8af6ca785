/*
 * Holds one boolean setting for the settings editor, stores its value locally and raises the base
 * class's value-changed notification only when Value actually changes.
 */
using System;

namespace Ixsalin.Controls
{
    #region SettingsEditorBoolItem

    public partial class SettingsEditorBoolItem : SettingsEditorItemBase, ISettingsEditorBoolItem
    {
        public SettingsEditorBoolItem(string id, string title, EventHandler valueChangedHandler, bool value, bool canEdit, bool isVisible) : base(id, SettingsEditorItemType.Bool, title, valueChangedHandler)
        {
            this.value = value;

            CanEdit = canEdit;
            IsVisible = isVisible;
        }

        /// <summary>
        /// Equal values return early, so setting true on an item that is already true fires
        /// nothing. The constructor writes the field directly, so creating an item never fires.
        /// </summary>
        void SetValue(bool newValue)
        {
            if (value == newValue) { return; }

            value = newValue;

            FireValueChanged();
        }

        #region ISettingsEditorBoolItem implementation
        public bool Value
        {
            get { return value; }
            set { SetValue(value); }
        }
        #endregion ISettingsEditorBoolItem implementation
    }
    #endregion
}
