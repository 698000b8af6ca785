using System;
using System.Reflection;
using System.Windows.Input;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// An item showing a directory's path, which the user can type or choose with the dialog.
    /// </summary>
    public class SettingsEditorDirectoryItem : SettingsEditorItemBase, ISettingsEditorDirectoryItem
    {
        private IIxsalinDirectory directory;
        private SimpleCommand openDialog;

        public SettingsEditorDirectoryItem(string id, string title, EventHandler valueChangedHandler,
            IIxsalinDirectory directory, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Directory, title, valueChangedHandler)
        {
            this.directory = directory;
            CanEdit = canEdit;
            IsVisible = isVisible;
            openDialog = new SimpleCommand(() => directory.Edit.Perform(), true);
            AddListen(directory.Path, FireValueChanged);
        }

        public string Value
        {
            get { return directory.Path.Value; }
            set { directory.Path.Value = value; }
        }

        public ICommand OpenDialog
        {
            get { return openDialog; }
        }
    }

    public class SettingsEditorDirectoryItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorDirectoryItem item;
        private IIxsalinDirectory directory;

        public SettingsEditorDirectoryItemBinding(string title, object source, string property)
        {
            var propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            directory = (IIxsalinDirectory)propertyInfo.GetValue(source, null);
            item = new SettingsEditorDirectoryItem(property, title, null, directory, true, true);
        }

        public void RefreshValue()
        {
            item.Value = directory.Path.Value;
        }

        public ISettingsEditorDirectoryItem Item
        {
            get { return item; }
        }
    }

    /// <summary>
    /// A number item bound to a numeric property of the source.
    /// </summary>
    public class SettingsEditorNumberItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorNumberItem item;
        private object source;
        private PropertyInfo propertyInfo;

        public SettingsEditorNumberItemBinding(string title, object source, string property, double min, double max, double increment)
        {
            this.source = source;
            propertyInfo = PropertyHelper.GetPropertyInfo(source, property);
            item = new SettingsEditorNumberItem(property, title, OnItemChanged, ReadValue(), min, max, increment, propertyInfo.CanWrite, true);
        }

        private double ReadValue()
        {
            return Convert.ToDouble(propertyInfo.GetValue(source, null));
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            if (!propertyInfo.CanWrite) return;
            propertyInfo.SetValue(source, Convert.ChangeType(item.Value, propertyInfo.PropertyType), null);
        }

        public void RefreshValue()
        {
            item.Value = ReadValue();
        }

        public ISettingsEditorNumberItem Item
        {
            get { return item; }
        }
    }

    /// <summary>
    /// A range-value item bound to the source's range control; the item edits the control itself.
    /// </summary>
    public class SettingsEditorRangeControlItemBinding : ISettingsEditorItemBinding
    {
        private SettingsEditorRangeValueItem item;
        private IRangeValueControl range;

        public SettingsEditorRangeControlItemBinding(string title, object source, string property)
        {
            range = (IRangeValueControl)PropertyHelper.GetPropertyInfo(source, property).GetValue(source, null);
            item = new SettingsEditorRangeValueItem(property, title, null, range, true, true);
        }

        public void RefreshValue()
        {
            item.Value = range.Value;
        }

        public ISettingsEditorRangeValueItem Item
        {
            get { return item; }
        }
    }
}
