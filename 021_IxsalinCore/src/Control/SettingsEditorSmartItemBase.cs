using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// Base class for smart controls, IE. controls with a ViewModel and smart inner controls
    /// </summary>
    public class SettingsEditorSmartItemBase : VMBaseCore, ISettingsEditorItemManager
    {
        private string id;
        private SettingsEditorItemType type;
        private string title;
        private string tooltip;
        private bool canEdit;
        private bool isVisible;

        /// <summary>
        /// Base protected constructor
        /// </summary>
        /// <param name="id">A unique control identifier</param>
        /// <param name="type">The type for the control</param>
        /// <param name="title">A title for the control</param>
        protected SettingsEditorSmartItemBase(string id, SettingsEditorItemType type, string title) : base(null)
        {
            this.id = id;
            this.type = type;
            this.title = title;
            this.tooltip = null;
            this.canEdit = true;
            this.isVisible = true;
        }

        private void SetTitle(string title)
        {
            this.UpdateString(ref this.title, title, "Title");
        }

        private void SetTooltip(string tooltip)
        {
            this.UpdateString(ref this.tooltip, tooltip, "Tooltip");
        }

        private void SetCanEdit(bool value)
        {
            this.UpdateStruct(ref this.canEdit, value, "CanEdit");
        }

        private void SetIsVisible(bool value)
        {
            this.UpdateStruct(ref this.isVisible, value, "IsVisible");
        }

        #region ISettingsEditorItem

        /// <summary>
        /// Control id
        /// </summary>
        public string ID
        {
            get { return this.id; }
        }

        /// <summary>
        /// Control type
        /// </summary>
        public SettingsEditorItemType Type { get { return this.type; } }

        /// <summary>
        /// Control title
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.SetTitle(value); }
        }

        /// <summary>
        /// Control tooltip
        /// </summary>
        public string Tooltip
        {
            get { return tooltip; }
            set { this.SetTooltip(value); }
        }

        /// <summary>
        /// Can the user edit this control
        /// </summary>
        public bool CanEdit
        {
            get { return this.canEdit; }
            set { this.SetCanEdit(value); }
        }

        /// <summary>
        /// Is this control visible
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            set { this.SetIsVisible(value); }
        }

        #endregion
    }
}
