/*
 * Shows the tray notices of the app as balloon tips of its notify icon.
 */
using System.Windows.Forms;

namespace Ixsalin.WPF
{
  public interface IIxsalinBalloonTextHelper
  {
    void Notify(string title, string text);
  }

  public class IxsalinBalloonTextHelper : IIxsalinBalloonTextHelper
  {
    NotifyIcon notifyIcon;

    public IxsalinBalloonTextHelper(NotifyIcon notifyIcon)
    {
      this.notifyIcon = notifyIcon;
    }

    public void Notify(string title, string text)
    {
      notifyIcon.ShowBalloonTip(3000, title, text, ToolTipIcon.Info);
    }
  }
}
