/*
 * Binds a settings item to a property of a source object that holds an ISmartRangeInt, with the
 * property found by name through reflection. The constructor reads that range once and passes it,
 * with the property name and title, to a new range-int item that Item exposes.
 */
namespace Ixsalin.Controls
{
    using System;
    using System.Reflection;
    using Ixsalin.Core;

    public class SettingsEditorSmartRangeIntControlItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorSmartRangeIntValueItem item;
        private object source;
        private ISmartRangeInt range;

        private PropertyInfo propertyInfo;
        private Type propertyType;

        public SettingsEditorSmartRangeIntControlItemBinding(string title, object source, string property)
        {
            this.source = source;
            this.propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            this.propertyType = this.propertyInfo.PropertyType;
            this.range = this.propertyInfo.GetValue(source, null) as ISmartRangeInt;
            this.item = new SettingsEditorSmartRangeIntValueItem(property, title, this.range, true, true);
        }

        /// <summary>
        /// Empty body, so calling RefreshValue leaves the item as it is.
        /// </summary>
        public void RefreshValue()
        {
        }

        public ISettingsEditorSmartRangeIntValueItem Item
        {
            get
            {
                return this.item;
            }
        }
    }
}
