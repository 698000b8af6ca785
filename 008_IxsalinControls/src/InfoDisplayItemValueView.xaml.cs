using System.Windows.Controls;

namespace Ixsalin.Controls
{
    public partial class InfoDisplayItemValueView : UserControl
    {
        public InfoDisplayItemValueView()
        {
            InitializeComponent();
        }
    }
}
