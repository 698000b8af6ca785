/*
 * Defines settings-editor items that store or wrap a value and announce changes through base-class
 * notifications. Bool and text items keep their own field and fire only when the value really
 * differs. Handler items hand a smart handler to their base and add nothing. Number and
 * range-value items forward every read and write to a range object, subscribe to its events in the
 * constructor and unsubscribe in DoShutdown. The ushort choice item copies an IChoices list into
 * an ObservableCollection and keeps a ushort index handler matched to the selected choice.
 */
using System;
using System.Collections.ObjectModel;
namespace Ixsalin.Core.Control
{
    public class SettingsEditorBoolItem : SettingsEditorItemBase, ISettingsEditorBoolItem
    {
        private bool value;
        public SettingsEditorBoolItem(string id, string title, EventHandler valueChangedHandler, bool value, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Bool, title, valueChangedHandler)
        {
            // The starting value is assigned to the field directly, so building the item fires no
            // change.
            this.value = value;
            CanEdit = canEdit;
            IsVisible = isVisible;
        }
        private void SetValue(bool newValue)
        {
            // Assigning the value it already holds does nothing and fires nothing.
            if (value==newValue) return ;
            value = newValue;
            FireValueChanged();
        }


        public bool Value
        {
            get { return value; }
            set { SetValue(value); }
        }
    }
    public class SettingsEditorBoolHandlerItem : SettingsEditorItemHandlerBase<bool>, ISettingsEditorBoolItem
    {

        /// <summary>
        /// No value is stored here; reads and writes go through the handler passed to the base.
        /// </summary>
        public SettingsEditorBoolHandlerItem(string id, string title, ISetableSmartHandler<bool> value)
            : base(id, SettingsEditorItemType.Bool, title, value)
        {
        }
    }
    public class SettingsEditorTextItem : SettingsEditorItemBase, ISettingsEditorTextItem
    {
        private string value;
        public SettingsEditorTextItem(string id, string title, EventHandler valueChangedHandler, string value, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Text, title, valueChangedHandler)
        {
            this.value = value;
            CanEdit = canEdit;
            IsVisible = isVisible;
        }
        private void SetValue(string newValue)
        {
            // The string == operator compares content, so an equal but distinct instance, or null
            // replacing null, fires nothing.
            if (value==newValue) return ;
            value = newValue;
            FireValueChanged();
        }
        public string Value
        {
            get { return value; }
            set { SetValue(value); }
        }
    }
    public class SettingsEditorTextHandlerItem : SettingsEditorItemHandlerBase<string>, ISettingsEditorTextItem
    {
        public SettingsEditorTextHandlerItem(string id, string title, ISetableSmartHandler<string> value)
            : base(id, SettingsEditorItemType.Text, title, value)
        {
        }
    }
    public class SettingsEditorTextHandlerLabelItem<T> : SettingsEditorItemHandlerLabelBase<T>, ISettingsEditorTextItem
    {
        /// <summary>
        /// Takes a read-only ISmartHandler of any T and presents it as a text item.
        /// </summary>
        public SettingsEditorTextHandlerLabelItem(string id, string title, ISmartHandler<T> value)
            : base(id, SettingsEditorItemType.Text, title, value)
        {
        }
    }


    public class SettingsEditorNumberItem : SettingsEditorItemBase, ISettingsEditorNumberItem
    {
        private IRange range;
        /// <summary>
        /// This is a convenience overload that builds a Range in the order min, max, increment and
        /// then the starting value.
        /// </summary>
        public SettingsEditorNumberItem(string id, string title, EventHandler valueChangedHandler, double value,double min,double max,double increment,  bool canEdit, bool isVisible)
            : this(id, title, valueChangedHandler, new Range(min,max,increment,value), canEdit, isVisible)
        {
        }
        public SettingsEditorNumberItem(string id, string title, EventHandler valueChangedHandler, IRange range, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.Number, title, valueChangedHandler)
        {
            CanEdit = canEdit;
            IsVisible = isVisible;
            this.range = range;
            // Range events are relayed: value changes through FireValueChanged, and limit changes
            // through FireChange with the property name plus this item's own matching event.
            range.ValueChanged += OnValueChanged;
            range.MinChanged += OnMinChanged;
            range.MaxChanged += OnMaxChanged;
            range.IncrementChanged += OnIncrementChanged;
        }
        /// <summary>
        /// Removes exactly the four handlers added in the constructor, so that a range which
        /// outlives the item stops calling into it.
        /// </summary>
        protected override void DoShutdown()
        {
            range.ValueChanged -= OnValueChanged;
            range.MinChanged -= OnMinChanged;
            range.MaxChanged -= OnMaxChanged;
            range.IncrementChanged -= OnIncrementChanged;
        }


        private void OnValueChanged(object sender, EventArgs e)
        {
            FireValueChanged();
        }
        public event EventHandler MinChanged;
        private void OnMinChanged(object sender, EventArgs e)
        {
            FireChange("Min", MinChanged);
        }
        public event EventHandler MaxChanged;
        private void OnMaxChanged(object sender, EventArgs e)
        {
            FireChange("Max", MaxChanged);
        }
        public event EventHandler IncrementChanged;
        private void OnIncrementChanged(object sender, EventArgs e)
        {
            FireChange("Increment", IncrementChanged);
        }


        /// <summary>
        /// There is no local storage; the setter only updates the range, and any notification
        /// returns through range.ValueChanged.
        /// </summary>
        public double Value
        {
            get { return range.Value; }
            set { range.Value = value; }
        }

        public double Min
        {
            get
            {
                return range.Min;
            }
            set
            {
                range.Min = value;
            }
        }

        public double Max
        {
            get
            {
                return range.Max;
            }
            set
            {
                range.Max = value;
            }
        }

        public double Increment
        {
            get
            {
                return range.Increment;
            }
            set
            {
                range.Increment = value;
            }
        }
    }


    public class SettingsEditorRangeValueItem : SettingsEditorItemBase, ISettingsEditorRangeValueItem
    {
        private IRangeValueControl range;
        /// <summary>
        /// Wraps the numbers in a RangeValueControlLinearMinMax whose last two arguments are null;
        /// the display type is Raw either way.
        /// </summary>
        public SettingsEditorRangeValueItem(string id, string title, EventHandler valueChangedHandler, double value, double min, double max, double increment, bool canEdit, bool isVisible)
            : this(id, title, valueChangedHandler, new RangeValueControlLinearMinMax(min, max, increment, value, null,null), canEdit,isVisible)
        {
            DisplayType = RangeControlValueDisplayType.Raw;
        }
        public SettingsEditorRangeValueItem(string id, string title, EventHandler valueChangedHandler, IRangeValueControl range, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.RangeValue, title, valueChangedHandler)
        {
            CanEdit = canEdit;
            IsVisible = isVisible;
            DisplayType = RangeControlValueDisplayType.Raw;
            this.range = range;
            // Any Updated from the range, including one caused by the Value setter below, is
            // reported as a value change.
            range.Updated += FireValueChanged;
        }
        protected override void DoShutdown()
        {
            range.Updated -= FireValueChanged;
        }

        public double Value
        {
            get { return range.Value; }
            set { range.Value = value; }
        }


        public RangeControlValueDisplayType DisplayType { get; set; }


        public IRangeValueControl RangeControl
        {
            get
            {
                return range;
            }
        }
    }



    public class SettingsEditorUShortChoiceItem : SettingsEditorSmartItemBase, ISettingsEditorChoiceItem
    {
        IChoices<string> choices;
        ObservableCollection<IChoice<string>> observable;
        ISetableSmartHandler<ushort> range;
        /// <summary>
        /// The order matters: the constructor listens for list and selection changes, builds the
        /// collection, and only then restores the stored index.
        /// </summary>
        public SettingsEditorUShortChoiceItem(string id, string title,
            IChoices<string> choices,  ISetableSmartHandler<ushort> range, bool canEdit = true, bool isVisible = true)
            : base(id, SettingsEditorItemType.Choice, title)
        {
            this.choices = choices;
            this.range = range;
            CanEdit = canEdit;
            IsVisible = isVisible;
            observable = new ObservableCollection<IChoice<string>>();

            choices.ItemsChanged += AssertItems;
            AddListen(choices.Selected, OnValueChanged);
            AssertItems();
            // The stored index is used only when it is in range. With 3 choices, a range.Value of
            // 2 selects the third choice, and a range.Value of 5 leaves the selection as it was.
            if (observable.Count != 0 && range.Value < observable.Count) choices.Selected.Value =observable[range.Value];
        }
        protected override void DoShutdown()
        {
            choices.ItemsChanged -= AssertItems;
        }

        private void AssertItems()
        {
            // A new collection instance is built instead of editing the old one, and the "Choices"
            // notification tells bound views to pick up the new instance.
            ObservableCollection<IChoice<string>> newObservable = new ObservableCollection<IChoice<string>>();
            foreach (var c in choices.Items)
            {
                newObservable.Add(c);
            }
            observable = newObservable;
            FireChange("Choices");
            // "Value" is also raised, because the selected choice may no longer be in the new
            // list.
            FireChange("Value");
        }
        private void OnValueChanged()
        {
            FireChange("Value");
        }
        private void SetCurrentValue(IChoice<string> value)
        {
            // A null selection is ignored, so the choice and the index are never cleared through
            // this path.
            if (value == null) return;
            choices.Selected.Value = value;
            // The loop matches by reference and does not stop at the first hit, so with duplicates
            // the last index wins. A value missing from the list changes the selection but leaves
            // range at its old index.
            for (int i = 0; i < observable.Count; i++)
            {
                if (observable[i] == value)
                    range.Value = (ushort)i;
            }
        }




        public IChoice<string> Value
        {
            // The getter reads the selection, not range, so the two can differ after a failed
            // index lookup.
            get { return choices.Selected.Value; }
            set { SetCurrentValue(value); }
        }
        public ObservableCollection<IChoice<string>> Choices
        {
            get { return observable; }
        }
    }
}
