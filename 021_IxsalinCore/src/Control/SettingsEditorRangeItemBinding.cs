/*
 * Two-way link between a number settings item and an IRange held in a named property of a source
 * object, found by reflection. The item's change callback copies the item's value into the range,
 * and RefreshValue copies the range back into the item, so callers must invoke RefreshValue after
 * the range changes elsewhere.
 */
namespace Ixsalin.Core.Control
{
    using System;
    using System.Reflection;
    using Ixsalin.Core;

    public class SettingsEditorRangeItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorNumberItem item;
        private object source;
        private IRange range;

        private PropertyInfo propertyInfo;
        private Type propertyType;

        public SettingsEditorRangeItemBinding(string title, object source, string property)
        {
            this.source = source;
            this.propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            this.propertyType = this.propertyInfo.PropertyType;
            // The as cast gives null when the property does not hold an IRange, and that null is
            // passed to the item unchecked.
            this.range = this.propertyInfo.GetValue(source, null) as IRange;
            this.item = new SettingsEditorNumberItem(property, title, this.OnItemChanged, this.range, true, true);
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
           this.range.Value=this.item.Value;
        }

        public void RefreshValue()
        {
            this.item.Value = range.Value;
        }

        public ISettingsEditorNumberItem Item
        {
            get
            {
                return this.item;
            }
        }
    }
}
