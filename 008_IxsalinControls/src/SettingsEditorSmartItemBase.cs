/*
 * Base for settings editor items that carry an id, an item type, a title and edit and visibility
 * flags. The id and type are set once by the constructor and only exposed for reading. The title
 * and the two flags can change afterwards; their setters hand the field and the property name to
 * the inherited VMBase update helpers instead of assigning directly. New items start editable and
 * visible.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class SettingsEditorSmartItemBase : VMBase ,ISettingsEditorItemManager                                               
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsEditorSmartItemBase"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="type">The type.</param>
        /// <param name="title">The title.</param>
		protected SettingsEditorSmartItemBase(string id, SettingsEditorItemType type, string title)
			: base((ITimingHelper)null)
        {
            this.id = id;
            this.type = type;
            this.title = title;
			// The defaults go straight into the fields, so no update helper runs during
			// construction; derived constructors override them through the public setters.
			this.canEdit = true;
			this.isVisible = true;
        }

		#region fields

        private string id;
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
        public string ID
        {
            get { return id; }
        }

        private SettingsEditorItemType type;
		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
        public SettingsEditorItemType Type
        {
            get { return type; }
        }

        private string title;
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
        public string Title
        {
            get { return title; }
            set { SetTitle(value); }
        }

        private Boolean canEdit;
		/// <summary>
		/// Gets or sets a value indicating whether this instance can edit.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance can edit; otherwise, <c>false</c>.
		/// </value>
        public Boolean CanEdit
        {
            get { return canEdit; }
            set { SetCanEdit(value); }
        }
		private Boolean isVisible;
		/// <summary>
		/// Gets or sets a value indicating whether this instance is visible.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is visible; otherwise, <c>false</c>.
		/// </value>
		public Boolean IsVisible
		{
			get { return isVisible; }
			set { SetIsVisible(value); }
		}
		#endregion

        #region setters
        private void SetTitle(String title)
        {
			// The field is passed by reference so the helper can replace it in place, and "Title"
			// must match the property name for the change to be reported against the right
			// property.
			UpdateString(ref this.title, title, "Title");
        }

        private void SetCanEdit(Boolean value)
        {
            // Same pattern for a value type: UpdateStruct takes the bool field by reference
            // together with the name of the property that exposes it.
            UpdateStruct(ref canEdit, value, "CanEdit");
        }

		private void SetIsVisible(Boolean value)
		{
			UpdateStruct(ref isVisible, value, "IsVisible");
		}
		#endregion
	}
}
