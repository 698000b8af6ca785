/*
 * Base for read-only label items that display a value from a smart handler that cannot be set
 * through this class. Like the settable handler base, it keeps title and visibility in smart
 * handlers it creates, and a listener on the supplied handler raises a change for Value. Value is
 * the handler's value turned into a string, and both Value and CanEdit ignore writes.
 */
namespace Ixsalin.Core.Control
{
    using System;
    using Ixsalin.Core;

    public class SettingsEditorItemHandlerLabelBase<T> : VMBase, ISettingsEditorItemManager, ISettingsEditorItem
    {
        private ISmartHandler<T> value;
        private ISetableSmartHandler<string> title;
        private ISetableSmartHandler<bool> canEdit;
        private ISetableSmartHandler<bool> isVisible;

        protected SettingsEditorItemHandlerLabelBase(string id, SettingsEditorItemType type, string title, ISmartHandler<T> value)
            : base(null)
        {
            this.ID = id;
            this.Type = type;

            this.value = value;
            this.title = this.CreateSmartHandler<string>(title);
            this.canEdit = this.CreateSmartHandler<bool>(true);
            this.isVisible = this.CreateSmartHandler<bool>(true);

            this.AddListen(value, () => this.FireChange("Value", null));
        }

        public string ID
        {
            get;
            private set;
        }

        public SettingsEditorItemType Type
        {
            get;
            private set;
        }

        public string Value
        {
            get
            {
                // The handler's value is formatted with its own ToString, so an int 42 shows as
                // "42".
                return this.value.Value.ToString();
            }
            set
            {
            }
        }

        public string Tooltip
        {
            get;
            set;
        }

        public string Title
        {
            get
            {
                return this.title.Value;
            }
            set
            {
                this.title.Value = value;
            }
        }

        public bool CanEdit
        {
            get
            {
                // Hard-coded false keeps the label non-editable whatever is assigned to CanEdit.
                return false;
            }
            set
            {
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.isVisible.Value;
            }
            set
            {
                this.isVisible.Value = value;
            }
        }
    }
}
