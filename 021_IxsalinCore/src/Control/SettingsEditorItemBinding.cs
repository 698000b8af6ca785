/*
 * Binds a named property of any source object to a settings-editor item through reflection. Each
 * constructor gets the property's PropertyInfo from PropertyHelper, reads the current value and
 * builds the item from it. Most bindings pass OnItemChanged so that item edits are written back to
 * the property, and their RefreshValue copies the property's value into the item again. The
 * smart-range and choice bindings give the property's own object to the item, and their
 * RefreshValue does nothing.
 */
using System.Reflection;
namespace Ixsalin.Core.Control
{
    public class SettingsEditorBoolItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorBoolItem item;
        object source;
        PropertyInfo propertyInfo;
        /// <summary>
        /// The property name also becomes the item id, and the item is always visible. The property
        /// must hold a bool, because a null or non-bool value makes the unboxing cast below throw.
        /// </summary>
        public SettingsEditorBoolItemBinding(string title, object source, string property)
        {
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            this.source = source;

            bool value = (bool)propertyInfo.GetValue(source, null);
            // Editing depends only on the property having a setter, so a read-only property gives
            // an item that is shown but locked.
            bool canEdit = propertyInfo.CanWrite;

            item = new SettingsEditorBoolItem(property, title,OnItemChanged, value, canEdit, true);
        }
        private void OnItemChanged(object sender, System.EventArgs e)
        {
            // Read-only properties are skipped so that SetValue is never called on a property
            // without a setter.
            if (!propertyInfo.CanWrite) return;
            propertyInfo.SetValue(source, item.Value, null);
        }
        public void RefreshValue()
        {
            // Assigning item.Value goes through the item's equality check, so an unchanged
            // property value raises no change notification.
            item.Value=(bool)propertyInfo.GetValue(source, null);
        }
        public ISettingsEditorBoolItem Item
        {
            get { return item; }
        }
    }
    public class SettingsEditorTextItemBinding : ISettingsEditorItemBinding
    {
        SettingsEditorTextItem item;
        object source;
        PropertyInfo propertyInfo;
        /// <summary>
        /// Any property type is accepted for display, because the value is turned into text with
        /// Convert.ToString, which gives an empty string for null. Editing needs both allowEdit and
        /// a setter.
        /// </summary>
        public SettingsEditorTextItemBinding(string title, object source, string property, bool allowEdit)
        {
            this.source = source;
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            string value = System.Convert.ToString(propertyInfo.GetValue(source, null));
            bool canEdit = allowEdit&&propertyInfo.CanWrite;

            item = new SettingsEditorTextItem(property, title, OnItemChanged, value, canEdit, true);
        }
        private void OnItemChanged(object sender, System.EventArgs e)
        {
            // Here the guard is item.CanEdit rather than CanWrite, so a caller's allowEdit of
            // false also blocks writing back.
            if (!item.CanEdit) return;
            // The value is written as a string, so reflection's SetValue succeeds only if the
            // property accepts a string.
            propertyInfo.SetValue(source, item.Value.ToString(), null);
        }
        public void RefreshValue()
        {
            item.Value = System.Convert.ToString(propertyInfo.GetValue(source, null));
        }
        public SettingsEditorTextItem Item
        {
            get { return item; }
        }
    }
    public class SettingsEditorSmartRangeIntControlItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorSmartRangeIntValueItem item;
        object source;
        ISmartRangeInt range;
        PropertyInfo propertyInfo;
        System.Type propertyType;
        /// <summary>
        /// The property's current object is used as the range through an "as" cast, so a value that
        /// does not implement ISmartRangeInt leaves range null. No change callback is passed,
        /// because the item is given the range instance itself.
        /// </summary>
        public SettingsEditorSmartRangeIntControlItemBinding(string title, object source, string property)
        {
            this.source = source;
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            propertyType = propertyInfo.PropertyType;
            range = propertyInfo.GetValue(source, null) as ISmartRangeInt;

            item = new SettingsEditorSmartRangeIntValueItem(property, title, range, true, true);
        }
        public void RefreshValue()
        {
        }
        public ISettingsEditorSmartRangeIntValueItem Item
        {
            get { return item; }
        }
    }
    public class SettingsEditorEnumItemBinding<T> : ISettingsEditorItemBinding where T:struct
    {
        private SettingsEditorEnumItem<T> item;
        object source;
        PropertyInfo propertyInfo;
        public SettingsEditorEnumItemBinding(string title, object source, string property, IArray<T> options)
        {
            this.source = source;
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);

            
            // The property must hold a value of exactly T; a null or differently typed value makes
            // the unboxing cast throw.
            T value = (T)propertyInfo.GetValue(source, null);
            bool canEdit = propertyInfo.CanWrite;

            item = new SettingsEditorEnumItem<T>(property, title, options, OnItemChanged, value, canEdit,true);
        }
        private void OnItemChanged(object sender, System.EventArgs e)
        {
            if (!propertyInfo.CanWrite) return;
            propertyInfo.SetValue(source, item.Value, null);
        }
        public void RefreshValue()
        {
            item.Value = (T)propertyInfo.GetValue(source, null);
        }
        public ISettingsEditorEnumItem<T> Item
        {
            get { return item; }
        }
    }
    public class SettingsEditorSimpleEnumItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorSimpleEnumItem item;
        object source;
        PropertyInfo propertyInfo;
        /// <summary>
        /// This is the non-generic counterpart of the enum binding. The value is held as a boxed
        /// System.Enum, so one class serves any enum type that options describes.
        /// </summary>
        public SettingsEditorSimpleEnumItemBinding(string title, object source, string property, IArray<System.Enum> options)
        {
            this.source = source;
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);


            System.Enum value = (System.Enum)propertyInfo.GetValue(source, null);
            bool canEdit = propertyInfo.CanWrite;

            item = new SettingsEditorSimpleEnumItem(property, title, options, OnItemChanged, value, canEdit, true);
        }
        private void OnItemChanged(object sender, System.EventArgs e)
        {
            if (!propertyInfo.CanWrite) return;
            propertyInfo.SetValue(source, item.Value, null);
        }
        public void RefreshValue()
        {
            item.Value = (System.Enum)propertyInfo.GetValue(source, null);
        }
        public SettingsEditorSimpleEnumItem Item
        {
            get { return item; }
        }
    }

    public class SettingsEditorChoiceItemBinding<T> : ISettingsEditorItemBinding where T:class
    {
        private SettingsEditorChoiceItem<T> item;
        object source;
        PropertyInfo propertyInfo;
        public SettingsEditorChoiceItemBinding(string title, object source, string property)
        {
            this.source = source;
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);

            // The property must return an IChoices<T>; the explicit cast throws for any other
            // object. The item is always created as editable and visible, whatever the property's
            // setter.
            IChoices<T> choices = (IChoices<T>)propertyInfo.GetValue(source, null);

            item = new SettingsEditorChoiceItem<T>(property, title, choices,OnItemChanged, true, true);
        }
        private void OnItemChanged(object sender, System.EventArgs e)
        {
            if (!propertyInfo.CanWrite) return;
            propertyInfo.SetValue(source, item.Value, null);
        }
        public void RefreshValue()
        {
        }
        public SettingsEditorChoiceItem<T> Item
        {
            get { return item; }
        }
    }
}
