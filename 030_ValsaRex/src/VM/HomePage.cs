/*
 * Home screen view model. It shows the remote monitor's state and lets the user edit the remote
 * host, toggle auto-scan, start a network scan or shut the device down. The DoLoad override starts
 * the remote monitor and the DoClose override stops it. App events keep the bound RemoteIP, Type
 * and AutoScan values current, and Shutdown detaches those handlers.
 */
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.WPF;

using ValsaRex.Core;

namespace ValsaRex.VM
{
  public class HomePage : ValsaRexPageBase
  {
    
    string remoteTitle;
    IRemoteMonitor remoteMonitor;

    bool showSetRemoteIP;
    string remoteIP;

    SimpleCommand okSetRemoteIP;
    ICommand cancelSetRemoteIP;
    SimpleCommand findPi;
    ICommand setRemoteIP;
    SimpleCommand shutdownPi;

    string autoScanText;
    SimpleCommand toggleAutoScan;

	public HomePage(IValsaRexApp app, IValsaRexPageSelector pageSelector):base(app, pageSelector)
    {
      this.findPi = new SimpleCommand(OnFindPi, true);
      this.setRemoteIP = new SimpleCommand<bool>(SetShowRemoteIP, true, true);
      // Assert enables this command only while the monitor state is Connected.
      this.shutdownPi = new SimpleCommand(this.app.RemoteMonitor.ShutdownRemote, false);
      this.okSetRemoteIP = new SimpleCommand(OnSetRemoteIP, true);
      this.cancelSetRemoteIP = new SimpleCommand<bool>(SetShowRemoteIP, false, true);

      this.toggleAutoScan = new SimpleCommand(OnToggleAutoScan, true);
      this.autoScanText = string.Empty;
      // Fills autoScanText before any binding first reads it.
      OnAutoScanChanged();


      this.app.TypeChanged += OnAppTypeChanged;
      this.app.RemoteHostChanged += OnRemoteIPChanged;
      app.AutoScanChanged += OnAutoScanChanged;








      this.remoteMonitor = app.RemoteMonitor;
      this.remoteMonitor.StateChanged += Assert;

      this.remoteTitle = "On";
      this.remoteIP = app.RemoteHost;



      // Runs once at construction, so the title and the shutdown command match the monitor's state
      // before any StateChanged event arrives.
      Assert();
    }
    protected override void DoShutdown()
    {
      app.TypeChanged -= OnAppTypeChanged;
      app.RemoteHostChanged -= OnRemoteIPChanged;
      app.AutoScanChanged -= OnAutoScanChanged;

      remoteMonitor.StateChanged -= Assert;
    }

    protected override void DoLoad(object state)
    {
      remoteMonitor.Start();

      // RemoteIP is reloaded from the app on every visit, which discards any edit that was never
      // confirmed.
      this.UpdateString(ref this.remoteIP, this.app.RemoteHost, "RemoteIP");
    }
    protected override void DoClose()
    {
      remoteMonitor.Stop();
    }


    void OnFindPi()
    {
      app.NetworkScanner.Scan();
      GoToPage(ValsaRexPage.ScanNetwork);
    }

    void Assert()
    {
      // The title is "On (...)" wrapped around the monitor state's name after RemoveCamelCase, and
      // it is refreshed on every state change.
      this.UpdateString(
        ref this.remoteTitle, 
        string.Format("On ({0})", remoteMonitor.State.ToString().RemoveCamelCase()),
        "RemoteTitle");

      shutdownPi.SetCanExecute(remoteMonitor.State == RemoteMonitorState.Available);
    }

    #region App event listeners
    void OnAppTypeChanged()
    {
      this.FireChange("Type");
    }
    void OnRemoteIPChanged()
    {
      this.UpdateString(ref this.remoteIP, this.app.RemoteHost, "RemoteIP");
    }
    void OnAutoScanChanged()
    {
      this.UpdateString(
        ref this.autoScanText,
        this.app.AutoScan ? "Auto Scan     On" : "Auto Scan    Off",
        "AutoScanText");
      
      // The AutoScan property reads straight from the app, so this change notice keeps a bound
      // toggle in step when the setting changes elsewhere.
      this.FireChange("AutoScan");
    }
    #endregion

    #region Show Remote IP
    void SetShowRemoteIP(bool value)
    {
      this.UpdateStruct(ref showSetRemoteIP, value, "ShowSetRemoteIP");
    }
    void OnSetRemoteIP()
    {
      // The edited value reaches the app only here. The RemoteIP setter just stores it and raises
      // no change.
      app.RemoteHost = this.remoteIP;
      SetShowRemoteIP(false);
    }
    #endregion

    void OnToggleAutoScan()
    {
      app.AutoScan = !app.AutoScan;
      // Refreshes the label directly after flipping the setting, besides any AutoScanChanged event
      // the app raises.
      OnAutoScanChanged();
    }

    public string RemoteTitle { get { return remoteTitle; } }
    public ServiceType Type { get { return app.Type; } set { app.Type = value; } }
    
    public bool ShowSetRemoteIP { get { return showSetRemoteIP; } }
    public string RemoteIP { get { return remoteIP; } set { remoteIP = value; } }
    public bool AutoScan { get { return app.AutoScan; } set { app.AutoScan = value; } }

    public ICommand OKSetRemoteIP { get { return okSetRemoteIP; } }
    public ICommand CancelRemoteIP { get { return cancelSetRemoteIP; } }
    public string AutoScanText { get { return autoScanText; } }

    public ICommand FindPi { get { return findPi; } }
    public ICommand SetRemoteIP { get { return setRemoteIP; } }
    public ICommand ShutdownPi { get { return shutdownPi; } }
    public ICommand ToggleAutoScan { get { return toggleAutoScan; } }
  }
}
