/*
 * Lets the user choose how the device should connect: a fixed Ethernet entry plus every Wi-Fi
 * network that WifiSetup finds. Loading the page hides the list and starts a search, and each
 * WifiSetup state change rebuilds the list. Choosing an entry either asks for a password first or
 * starts the setup directly, and both paths end on the Connecting page. Back returns to the scan
 * list when several devices were found, and goes home otherwise.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.WPF;
using ValsaRex.Core;

namespace ValsaRex.VM
{
  public class SelectConnectionPage : ValsaRexPageBase
  {
    bool showConnections;

    ConnectionVM selectedConnection;
    ObservableCollection<ConnectionVM> connections;

    bool showPassword;
    string password;
    ICommand okPassword;
    ICommand cancelPassword;
    bool userShouldEditPasswordNow;

    SimpleCommand select;

    ICommand back;
    ICommand refresh;

    public SelectConnectionPage(IValsaRexApp app, IValsaRexPageSelector pageSelector)
      : base(app, pageSelector)
    {
      this.connections = new ObservableCollection<ConnectionVM>();

      this.showConnections = false;

      this.showPassword = false;
      this.password = string.Empty;
      this.okPassword = new SimpleCommand(OnOKPassword, true);
      this.cancelPassword = new SimpleCommand(OnCancelPassword, true);

      this.select = new SimpleCommand(OnSelect, true);
      this.refresh = new SimpleCommand(OnRefresh, true);

      this.back = new SimpleCommand(OnBack, true);

      // Goes through the selection setter so that Select starts disabled with nothing chosen.
      this.SetSelectedWifi(null);


      app.WifiSetup.StateChanged += AssertConnections;
    }
    protected override void DoShutdown()
    {
      this.app.WifiSetup.StateChanged -= AssertConnections;
    }

    protected override void DoLoad(object state)
    {
      SetShowConnection(false);
      app.WifiSetup.Search();
    }

    void AssertConnections()
    {
      // The list is hidden while the state is Searching and shown in every other state.
      SetShowConnection(app.WifiSetup.State != RemoteWifiSetupState.Searching);

      this.connections.Clear();

      // Ethernet is always the first entry, with no password and IsWifi false, so OnSelect sends
      // it to SetToEthernet.
      this.connections.Add(new ConnectionVM("Ethernet", false, false));
      foreach (var connection in app.WifiSetup.WifiConnections)
        this.connections.Add(new ConnectionVM(connection.Name, connection.NeedsPassword, true));

      this.FireChange("Connections");

      // Each rebuild clears the selection, because the old ConnectionVM instances are no longer in
      // the list.
      SetSelectedWifi(null);
      this.FireChange("SelectedConnection");
    }

    void SetSelectedWifi(ConnectionVM value)
    {
      this.selectedConnection = value;
      this.select.SetCanExecute(value != null);
    }

    void OnSelect()
    {
      if (this.selectedConnection == null)
        return;

      // A network that needs a password opens the password prompt and stops here. OnOKPassword
      // later applies the password and moves to Connecting.
      if (this.selectedConnection.NeedPassword)
      {
        SetShowPassword(true);
        return;
      }

      if (this.selectedConnection.IsWifi)
        this.app.WifiSetup.SetWifiNoPassword(this.selectedConnection.Name);
      else
        this.app.WifiSetup.SetToEthernet();

      GoToPage(ValsaRexPage.Connecting);
    }
    void OnRefresh()
    {
      app.WifiSetup.Search();
    }

    void SetShowConnection(bool value)
    {
      this.UpdateStruct(ref showConnections, value, "ShowConnections");
    }

    void SetShowPassword(bool value)
    {
      // The flag always ends true. Setting it to false first means every call moves it from false
      // to true.
      this.UpdateStruct(ref this.userShouldEditPasswordNow, false, "UserShouldEditPasswordNow");
      this.UpdateStruct(ref this.userShouldEditPasswordNow, true, "UserShouldEditPasswordNow");

      this.UpdateStruct(ref showPassword, value, "ShowPassword");
    }

    void OnOKPassword()
    {
      if (this.selectedConnection == null)
      {
        OnCancelPassword();
        return;
      }

      // The password field is cleared right after the password is handed to WifiSetup.
      app.WifiSetup.SetWifiWithPassword(this.selectedConnection.Name, this.password);
      OnCancelPassword();

      GoToPage(ValsaRexPage.Connecting);
    }
    void OnCancelPassword()
    {
      this.UpdateString(ref this.password, string.Empty, "Password");
      SetShowPassword(false);
    }


    void OnBack()
    {
      // More than one scanned device means the device list was the screen before this one, so Back
      // returns there.
      if (app.NetworkScanner.Connections.Count > 1)
        GoToPage(ValsaRexPage.ScanNetwork);
      else
        GoToPage(ValsaRexPage.Home);
    }


    public bool ShowConnections { get { return showConnections; } }
    public ConnectionVM SelectedConnection { get { return selectedConnection; } set { SetSelectedWifi(value); } }
    public ObservableCollection<ConnectionVM> Connections { get { return connections; } }

    public bool UserShouldEditPasswordNow { get { return userShouldEditPasswordNow; } }
    public bool ShowPassword { get { return showPassword; } }
    public string Password { get { return password; } set { password = value; } }
    public ICommand OKPassword { get { return okPassword; } }
    public ICommand CancelPassword { get { return cancelPassword; } }

    public ICommand Select { get { return select; } }
    public ICommand Refresh { get { return refresh; } }

    public ICommand Back { get { return back; } }
  }
}
