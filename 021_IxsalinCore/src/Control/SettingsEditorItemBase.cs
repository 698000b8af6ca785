using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// Base of the settings editor's value items: the shared item details, and the value-changed
    /// handler given at creation, called each time the value changes.
    /// </summary>
    public class SettingsEditorItemBase : SettingsEditorSmartItemBase
    {
        private EventHandler valueChanged;

        protected SettingsEditorItemBase(string id, SettingsEditorItemType type, string title, EventHandler valueChanged)
            : base(id, type, title)
        {
            this.valueChanged = valueChanged;
        }

        protected void FireValueChanged()
        {
            FireChange("Value");
            Tools.FireHandler(valueChanged, this);
        }
    }
}
