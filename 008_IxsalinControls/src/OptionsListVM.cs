using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    #region OptionsListVM
    public partial class OptionsListVM : ViewModelBase
    {
        public OptionsListVM()
        {
            options = new ObservableList<OptionsListItemVM>();
        }

        public void ClearItems(bool fireChange = false)
        {
            ((List<OptionsListItemVM>)options).Clear();

            if (fireChange) { FireItemsUpdated(); }
        }

        public void AddItem(string title, ICommand command, bool fireChange = false)
        {
            options.Add(new OptionsListItemVM(title, command));

            if (fireChange) { FireItemsUpdated(); }
        }

        public event EventHandler ItemsUpdated;
        public void FireItemsUpdated()
        {
            EventHelper.Raise(ItemsUpdated, this);
        }

        public IObservableList<OptionsListItemVM> Items
        {
            get
            {
                return options;
            }
        }
    }
    #endregion
}
