/*
 * Pairs an option's display title with the ICommand it runs. Both are fixed at construction and
 * exposed read-only, so changing an option means building a new item.
 */
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
  public class OptionsListItemVM:VMBase
  {
    #region Variables
    string title;
    ICommand command;
    #endregion

    #region Constructors

    public OptionsListItemVM(string title,
                             ICommand command)
      :base(null)
      {
      this.title = title;
      this.command = command;
      }
    #endregion

    #region Properties

    public string Title
      {
      get { return title; }
      }

    public ICommand Command
      {
      get { return command; }
      }
    #endregion


  }
}
