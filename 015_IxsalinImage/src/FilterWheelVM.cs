/*
 * Turns a filter wheel's state into a settings panel. It offers a "Position" choice list that is
 * rebuilt whenever the wheel reports its number of positions, a State label, and a HasFilterWheel
 * flag that is re-raised on connection status changes. Picking a choice writes its zero-based
 * index to the wheel's Target, which InternalFilterWheel forwards to the library as a move.
 */
#region Using

using Ixsalin.Core;
using Ixsalin.Core.Control;


#endregion

namespace Ixsalin.Image
{
    public class FilterWheelVM : VMBaseCore
    {
        /// <summary>
        /// Wraps a zero-based position index but displays it one-based, so index 0 appears as
        /// "Filter 1".
        /// </summary>
        private class FilterWheelInfo
        {
            public FilterWheelInfo(int i)
            {
                I = i;
            }

            public override string ToString()
            {
                return string.Format("Filter {0}", I + 1);
            }

            public int I
            {
                get;
                private set;
            }
        }

        private IFilterWheel filterWheel;
        private Choices<FilterWheelInfo> choices;
        private SimpleArray<FilterWheelInfo> filters;

        public FilterWheelVM(IFilterWheel filterWheel) : base(null)
        {
            this.filterWheel = filterWheel;

            filters = new SimpleArray<FilterWheelInfo>();
            choices = new Choices<FilterWheelInfo>();
            Settings = new SettingsEditor();
            Settings.AddChoiceItem("Position", "Position", null, choices);
            Settings.AddLabelItem("State", "State", filterWheel.State);

            AddListen(filterWheel.NmrPosition, OnAssertFW);
            AddListen(choices.Selected, OnSelectedChange);
            AddFireChange(filterWheel.Connection.Status, () => HasFilterWheel);
        }

        private void OnSelectedChange()
        {
            // A null selection, which OnAssertFW sets for an empty or oversized list, leaves
            // Target untouched.
            if (choices.Selected.Value != null)
            {
                filterWheel.Target.Value = choices.Selected.Value.Item.I;
            }
        }

        private void OnAssertFW()
        {
            filters.ClearAndFire(false);
            int nmrPositions = filterWheel.NmrPosition.Value;
            // Entries are built only for fewer than ten positions. At zero, or at ten or more, the
            // cleared list stays empty and the selection is set to null.
            if (filterWheel.NmrPosition.Value < 10)
            {
                for (int i = 0; i < nmrPositions; i++)
                {
                    filters.Add(new FilterWheelInfo(i), false);
                }
                choices.SetFrom(filters);
            }
            choices.SetFrom(filters);

            if (nmrPositions == 0 || nmrPositions >= 10)
            {
                choices.Selected.Value = null;
                return;
            }

            int selectedPosition = filterWheel.Position.Value;

            // A reported position beyond the list falls back to the first entry: with 5 positions
            // and Position 7, "Filter 1" is selected. If that changes the selection,
            // OnSelectedChange writes the index to Target.
            if (selectedPosition >= nmrPositions)
            {
                selectedPosition = 0;
            }

            choices.SetSelectedItem(filters[selectedPosition]);
        }

        public SettingsEditor Settings { get; private set; }

        public bool HasFilterWheel
        {
            get
            {
                return filterWheel.Connection.IsConnected();
            }
        }
    }
}
