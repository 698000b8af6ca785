using System.Windows;

namespace IxsalinCamerasDLLDebug
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
