using System.Windows;

namespace CameraRegisterClient
{
    public partial class App : Application
    {
    }
}
