/*
 * Exposes one file-valued property of a source object as an editable file item in the settings
 * editor. The constructor finds the property by reflection, reads its current file once, and
 * builds the item with OnItemChanged as its change callback. Later edits flow from the item back
 * into the source property, and RefreshValue pushes the stored file's path back into the item.
 */
using System;
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Core.Control
{
    public class SettingsEditorFileItemBinding : ISettingsEditorItemBinding
    {

		private ISettingsEditorFileItem item;
		private object source;
		private PropertyInfo propertyInfo;
        private IIxsalinFile file;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsEditorFileItemBinding"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="source">The source.</param>
        /// <param name="property">The property.</param>
        public SettingsEditorFileItemBinding(string title, object source, string property) 
        {   
			propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
			this.source = source;
            // The file object is read only here; RefreshValue keeps using this same instance, so a
            // later reassignment of the property on the source is not picked up.
            this.file = (IIxsalinFile)propertyInfo.GetValue(source, null);
            bool editable = propertyInfo.CanWrite;

            item = new SettingsEditorFileItem(property, title, OnItemChanged, file, editable, true);
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            // A read-only property leaves the source untouched; the item was also built
            // non-editable in that case.
            if (!propertyInfo.CanWrite) {
                return;
            }
			propertyInfo.SetValue(source, file, null);
        }


		/// <summary>
		/// Refreshes the value.
		/// </summary>
        public void RefreshValue() {
            item.Value = file.Path.Value;
        }

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <value>The item.</value>
        public ISettingsEditorFileItem Item
        {
            get { return item; }
        }
    }
}
