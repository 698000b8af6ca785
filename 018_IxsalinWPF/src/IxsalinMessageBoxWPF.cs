using System.Windows;

namespace Ixsalin.WPF
{
    /// <summary>
    /// Implementation of <c>IIxsalinMessageBox</c> for WPF.
    /// 
    /// Should not be called directly. Use the <c>IxsalinMessageBox</c> class instead
    /// which has a property for retrieving an instance of this class.
    /// </summary>
    public class IxsalinMessageBoxWPF : Ixsalin.Core.IIxsalinMessageBoxImpl
    {
        public void ShowMessage(string title, string message)
        {
            // Always shown with only an OK button and the error icon, whatever the message.
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
