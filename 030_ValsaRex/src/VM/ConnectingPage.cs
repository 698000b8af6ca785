/*
 * Shows the progress of the wired or wireless setup chosen on the previous page, copying every
 * WifiSetup state change into the title, name and status text. Finish becomes usable only once the
 * setup reports Connected. It then switches the app to remote mode against the new address and
 * returns home.
 */
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.WPF;
using ValsaRex.Core;

namespace ValsaRex.VM
{
  public class ConnectingPage : ValsaRexPageBase
  {
    string title;
    string name;
    string status;

    SimpleCommand back;
    SimpleCommand finish;

    public ConnectingPage(IValsaRexApp app, IValsaRexPageSelector pageSelector) : base(app, pageSelector)
    {
      title = string.Empty;
      name = string.Empty;
      status = string.Empty;
      this.back = new SimpleCommand(this.OnBack, true);
      this.finish = new SimpleCommand(OnFinish, true);

      // Finish stays disabled until AssertState sees the Connected state.
      finish.SetCanExecute(false);

      this.app.WifiSetup.StateChanged += AssertState;
    }
    protected override void DoShutdown()
    {
      app.WifiSetup.StateChanged -= AssertState;
    }

    void OnBack()
    {
      GoToPage(ValsaRexPage.SelectConnection);
    }
    void AssertState()
    {
      IRemoteWifiSetup setup = app.WifiSetup;

      switch (setup.State)
      {
        case RemoteWifiSetupState.Connecting:
        {
          SetTitle("Connecting");
          SetName(setup.ConnectedWifiName);
          SetStatus("Connecting");
        }
        break;

        case RemoteWifiSetupState.Connected:
        {
          SetTitle("Connected");
          SetName(setup.ConnectedWifiName);
          SetStatus("Connected");
        }
        break;

        // Every state other than Connecting and Connected, Searching included, is shown as a
        // failure.
        default:
        {
          SetTitle("Connecting Failed");
          SetName(setup.ConnectedWifiName);
          SetStatus("Connecting Failed");
        }
        break;
      }

      finish.SetCanExecute(setup.State == RemoteWifiSetupState.Connected);
    }

    void OnFinish()
    {
      app.Type = ServiceType.Remote;

      // The address that WifiSetup reports for the joined network becomes the remote host.
      app.RemoteHost = app.WifiSetup.ConnectedWifiIPAddress;

      GoToPage(ValsaRexPage.Home);
    }
    

    void SetTitle(string value) { UpdateString(ref title, value, "Title"); }
    void SetName(string value) { UpdateString(ref name, value, "Name"); }
    void SetStatus(string value) { UpdateString(ref status, value, "Status"); }
    

    public string Title { get { return title; } }
    public string Name { get { return name; } }
    public string Status { get { return status; } }

    public ICommand Back { get { return back; } }
    public ICommand Finish { get { return finish; } }
  }
}
