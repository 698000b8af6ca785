/*
 * Read-only list entry for one connection option: its name, whether it needs a password, and
 * whether it is Wi-Fi rather than Ethernet.
 */
using Ixsalin.Core;
using Ixsalin.WPF;

namespace ValsaRex.VM
{
  public class ConnectionVM : VMBase
  {
    public ConnectionVM(string name, bool needPassword, bool isWifi)
      : base(null)
    {
      Name = name;
      NeedPassword = needPassword;
      IsWifi = isWifi;
    }

    public string Name { get; private set; }
    public bool NeedPassword { get; private set; }
    public bool IsWifi { get; private set; }
  }
}
