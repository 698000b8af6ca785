using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    #region OptionsListItemVM

    public partial class OptionsListItemVM : ViewModelBase
    {
        public OptionsListItemVM(string title, ICommand command)
        {
            this.title = title;
            this.command = command;
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public ICommand Command
        {
            get
            {
                return command;
            }
        }
    }
    #endregion
}
