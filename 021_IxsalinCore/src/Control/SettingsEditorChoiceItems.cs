using System;
using System.Collections.ObjectModel;

namespace Ixsalin.Core.Control
{
    public interface ISettingsEditorSmartRangeDoubleValueItem : ISettingsEditorItemManager
    {
        ISmartRangeDouble Range { get; }
    }

    public interface ISettingsEditorSmartRangeUIntValueItem : ISettingsEditorItemManager
    {
        ISmartRangeUInt Range { get; }
    }

    public interface ISettingsEditorSmartRangeTimeSpanValueItem : ISettingsEditorItemManager
    {
        ISmartRangeTimeSpan Range { get; }
    }

    /// <summary>
    /// An item whose value is one of the given options.
    /// </summary>
    public class SettingsEditorEnumItem<T> : SettingsEditorItemBase, ISettingsEditorEnumItem<T> where T : struct
    {
        private T value;

        public SettingsEditorEnumItem(string id, string title, IArray<T> options, EventHandler valueChanged, T value, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Enum, title, valueChanged)
        {
            Options = options;
            this.value = value;
            CanEdit = canEdit;
            IsVisible = isVisible;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                FireValueChanged();
            }
        }

        public IArray<T> Options { get; private set; }
    }

    /// <summary>
    /// An item whose value is one of the given enum options, held as Enum.
    /// </summary>
    public class SettingsEditorSimpleEnumItem : SettingsEditorItemBase, ISettingsEditorSimpleEnumItem
    {
        private Enum value;

        public SettingsEditorSimpleEnumItem(string id, string title, IArray<Enum> options, EventHandler valueChanged, Enum value, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Enum, title, valueChanged)
        {
            Options = options;
            this.value = value;
            CanEdit = canEdit;
            IsVisible = isVisible;
        }

        public Enum Value
        {
            get { return value; }
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                FireValueChanged();
            }
        }

        public IArray<Enum> Options { get; private set; }
    }

    /// <summary>
    /// An item whose value is the selected one of a set of choices.
    /// </summary>
    public class SettingsEditorChoiceItem<T> : SettingsEditorItemBase, ISettingsEditorChoiceItem<T> where T : class
    {
        private IChoices<T> choices;

        public SettingsEditorChoiceItem(string id, string title, IChoices<T> choices, EventHandler valueChanged, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Choice, title, valueChanged)
        {
            this.choices = choices;
            CanEdit = canEdit;
            IsVisible = isVisible;
            Choices = new ObservableCollection<IChoice<T>>(choices.Items);

            choices.ItemsChanged += OnItemsChanged;
            AddListen(choices.Selected, FireValueChanged);
        }

        protected override void DoShutdown()
        {
            choices.ItemsChanged -= OnItemsChanged;
        }

        private void OnItemsChanged()
        {
            Choices = new ObservableCollection<IChoice<T>>(choices.Items);
            FireChange("Choices");
        }

        public IChoice<T> Value
        {
            get { return choices.Selected.Value; }
            set { choices.Selected.Value = value; }
        }

        public ObservableCollection<IChoice<T>> Choices { get; private set; }
    }
}
