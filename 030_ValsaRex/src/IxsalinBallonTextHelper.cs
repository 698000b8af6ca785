/*
 * Shows the tray notices of the app as balloon tips of its notify icon.
 */
using System.Windows.Forms;

namespace Ixsalin.WPF
{
  public interface IIxsalinBallonTextHelper
  {
    void Notify(string title, string text);
  }

  public class IxsalinBallonTextHelper : IIxsalinBallonTextHelper
  {
    NotifyIcon notifyIcon;

    public IxsalinBallonTextHelper(NotifyIcon notifyIcon)
    {
      this.notifyIcon = notifyIcon;
    }

    public void Notify(string title, string text)
    {
      notifyIcon.ShowBalloonTip(3000, title, text, ToolTipIcon.Info);
    }
  }
}
