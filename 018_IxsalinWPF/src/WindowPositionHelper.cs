/*
 * Keeps a window's place between runs: the position is read from the settings folder when the
 * helper is made, and written back when it is shut down.
 */
using System.IO;
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.WPF
{
    public interface IIxsalinWindowWPF
    {
        double Top { get; set; }
        double Left { get; set; }
        WindowState WindowState { get; set; }
        bool Topmost { get; set; }
    }

    public class WindowPositionHelper : IShutdown
    {
        private readonly IIxsalinWindowWPF window;
        private readonly string file;

        public WindowPositionHelper(string settingsDir, IIxsalinWindowWPF window, string title = "MainWindow")
        {
            this.window = window;
            this.file = Path.Combine(settingsDir, title + "Position.txt");
            XMLHelper.ReadFromXML(typeof(IIxsalinWindowWPF), file, "WindowPosition", window);
        }

        public void Shutdown()
        {
            XMLHelper.SaveToXML(typeof(IIxsalinWindowWPF), file, "WindowPosition", window, false);
        }
    }

    /// <summary>
    /// The same for a window that is not an IIxsalinWindowWPF.
    /// </summary>
    public class WindowPositionHelperStandard : WindowPositionHelper
    {
        public WindowPositionHelperStandard(string settingsDir, Window window)
            : base(settingsDir, new StandardWindow(window))
        {
        }

        private class StandardWindow : IIxsalinWindowWPF
        {
            private readonly Window window;

            public StandardWindow(Window window)
            {
                this.window = window;
            }

            public double Top { get { return window.Top; } set { window.Top = value; } }
            public double Left { get { return window.Left; } set { window.Left = value; } }
            public WindowState WindowState { get { return window.WindowState; } set { window.WindowState = value; } }
            public bool Topmost { get { return window.Topmost; } set { window.Topmost = value; } }
        }
    }
}
