/*
 * Code-behind for a XAML-defined user control; the constructor only loads the markup that supplies
 * everything the control shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for TableControl.xaml
    /// </summary>
    public partial class TableControl : UserControl
    {
        private ICommand delegateAction;

        public TableControl()
        {
            InitializeComponent();
        }
    }
}
