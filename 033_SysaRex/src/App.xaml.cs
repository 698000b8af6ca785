using System.Windows;

namespace SysaRex
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
