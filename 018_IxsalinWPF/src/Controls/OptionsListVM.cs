/*
 * Holds a list of option items, each a title and a command, and lets callers choose when listeners
 * hear about changes. ClearItems and AddItem change the list silently unless fireChange is true.
 * FireItemsUpdated raises ItemsUpdated through Tools.FireHandler, so a caller can add many items
 * and fire once at the end.
 */
using System;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
  public class OptionsListVM:VMBase
  {
    #region Variables
    SimpleArray<OptionsListItemVM> options;
    #endregion

    #region Constructors

    public OptionsListVM()
      : base(null)
      {
      options=new SimpleArray<OptionsListItemVM>();

      }
    #endregion

    #region Methods
    public void ClearItems(bool fireChange=false)
      {
      options.Clear();
      if(fireChange)
      FireItemsUpdated();
      }

    public void AddItem(string title,ICommand command,
                        bool fireChange=false)
      {
      options.Add(new OptionsListItemVM(title,command), true);
      if (fireChange)
        FireItemsUpdated();
      }

    public event EventHandler ItemsUpdated;

    public void FireItemsUpdated()
      {
      Tools.FireHandler(ItemsUpdated,this);
      }
    #endregion

    #region Properties
    /// <summary>
    /// Exposes the backing list through the IArray interface rather than as its concrete type.
    /// </summary>
    public IArray<OptionsListItemVM> Items
      {
      get { return options; }
      }
    #endregion
  }
}
