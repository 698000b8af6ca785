using System.Windows.Controls;

namespace Ixsalin.Controls
{
    public partial class InfoDisplayItemTitleView : UserControl
    {
        public InfoDisplayItemTitleView()
        {
            InitializeComponent();
        }
    }
}
