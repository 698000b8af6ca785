/*
 * Presents a filter wheel as a choice list. Whenever the wheel's position count changes,
 * OnAssertFW rebuilds one zero-based FilterWheelInfo per slot and selects the entry matching the
 * wheel's one-based Position. Choosing an entry writes its zero-based index to the wheel's Target,
 * and HasFilterWheel is re-announced when the connection status changes.
 */
using Ixsalin.Core;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class DORVILIAFilterWheelVM : VMBaseCore
    {
        private IFilterWheel filterWheel;
        private Choices<FilterWheelInfo> choices;
        private SimpleArray<FilterWheelInfo> filters;

        public DORVILIAFilterWheelVM(IFilterWheel filterWheel)
            :
            base(null)
        {
            this.filterWheel = filterWheel;
            this.filters = new SimpleArray<FilterWheelInfo>();
            this.choices = new Choices<FilterWheelInfo>();

            this.Settings = new Core.Control.SettingsEditor(null, false, null);
            this.Settings.AddChoiceItem<FilterWheelInfo>("Position", "Position", null, this.choices, true, true);
            this.Settings.AddLabelItem("State", "State", filterWheel.State);

            this.AddListen(this.filterWheel.NmrPosition, OnAssertFW, true);
            this.AddListen(this.choices.Selected, OnSelectedChange, true);
            this.AddFireChange(this.filterWheel.Connection.Status, () => this.HasFilterWheel);
        }

        void OnSelectedChange() 
        {
            if (this.choices.Selected.Value != null)
            {
                // Target takes the zero-based index I, while the label shows I + 1.
                this.filterWheel.Target.Value = this.choices.Selected.Value.Item.I;
            }
        }
        
        void OnAssertFW() 
        {
            //clear
            this.filters.ClearAndFire(false);

            int nmr = this.filterWheel.NmrPosition.Value;
            for (int i = 0; i < nmr; i++)
            {
                this.filters.Add(new FilterWheelInfo(i), false);
            }
            this.choices.SetFrom(this.filters);

            // With no slots, the selection is cleared, which OnSelectedChange ignores.
            if (nmr == 0)
            {
                this.choices.Selected.Value = null;
            }
            else
            {
                // Position is one-based, so Position 3 selects index 2, labelled "3".
                int selected = this.filterWheel.Position.Value - 1;

                // A Position of 0 or beyond the count falls back to the first slot.
                if (selected < 0 || selected >= nmr)
                {
                    selected = 0;
                }

                this.choices.SetSelectedItem(this.filters[selected]);
            }
        }
        
        public Ixsalin.Core.Control.SettingsEditor Settings { get; private set; }

        public bool HasFilterWheel { get { return this.filterWheel.Connection.IsConnected(); } }

        /// <summary>
        /// A single wheel slot, holding its zero-based index.
        /// </summary>
        private sealed class FilterWheelInfo
        {
            public FilterWheelInfo(int i)
            {
                this.I = i;
            }

            public override string ToString() 
            {
                return string.Format("{0}", this.I + 1);
            }
            public int I { get; private set; }
        }

    }
}
