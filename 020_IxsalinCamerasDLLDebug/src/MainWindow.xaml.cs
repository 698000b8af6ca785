/*
 * Builds the window, then makes a new IxsalinCamerasDLLDebugApp its data context; that object loads
 * the saved setting as it is built, so the window's bindings resolve against it.
 */
using System.Windows;
using IxsalinCamerasDLLDebug.Model;

namespace IxsalinCamerasDLLDebug
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private fields

        private IxsalinCamerasDLLDebugApp app;

        #endregion
        public MainWindow()
        {
            InitializeComponent();

            app = new IxsalinCamerasDLLDebugApp();
            this.DataContext = app;
        }

        private void OnToggle(object sender, RoutedEventArgs e)
        {
            app.AllowDebugToggle.Toggle.Perform();
        }
    }
}
