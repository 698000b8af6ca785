/*
 * Root view model. It owns one instance of each wizard page, keyed by ValsaRexPage, and switches
 * between them in SetPage, which the pages call back through IValsaRexPageSelector. It also
 * listens to the remote monitor and raises tray notices when the connection comes up, when it
 * drops after having been up, and when auto-scan starts. Shutdown must run to detach these
 * handlers.
 */
using System.Collections.Generic;
using Ixsalin.Core;
using Ixsalin.WPF;
using System.Windows;
using ValsaRex.Core;

namespace ValsaRex.VM
{
  public class ValsaRexVM : VMBase, IValsaRexPageSelector
  {
    IValsaRexApp app;
    IIxsalinBalloonTextHelper balloonTextHelper;

    ValsaRexPage page;

    HomePage homePage;
    ScanNetworkPage scanNetworkPage;
    SelectConnectionPage selectConnectionPage;
    ConnectingPage connectingPage;

    Dictionary<ValsaRexPage, ValsaRexPageBase> pages;

    /// <summary>
    /// Becomes true on the first Connected state and is set back to false nowhere, so "Remote
    /// Connection Lost" appears only after a connection has existed at least once.
    /// </summary>
    bool hasBeenAvailable;

    public ValsaRexVM(IValsaRexApp app, IIxsalinBalloonTextHelper balloonTextHelper)
      : base(null)
    {
      this.app = app;

      this.balloonTextHelper = balloonTextHelper;

      // The start page is assigned directly, and Load is not called on it here.
      this.page = ValsaRexPage.Home;
      this.pages = new Dictionary<ValsaRexPage, ValsaRexPageBase>();
      hasBeenAvailable = false;



      /*
       * Add Pages
       */
      this.homePage = this.AddToDictionary(ValsaRexPage.Home, new HomePage(app, this));
      this.scanNetworkPage = this.AddToDictionary(ValsaRexPage.ScanNetwork, new ScanNetworkPage(app, this));
      this.selectConnectionPage = this.AddToDictionary(ValsaRexPage.SelectConnection, new SelectConnectionPage(app, this));
      this.connectingPage = this.AddToDictionary(ValsaRexPage.Connecting, new ConnectingPage(app, this));


      /* Add Listeners
       */
      app.RemoteMonitor.StateChanged += OnRemoteMonitorStateChanged;
      app.RemoteMonitor.AutoScanStateChanged += OnRemoteMonitorAutoScanStateChanged;
    }
    protected override void DoShutdown()
    {
      app.RemoteMonitor.StateChanged -= OnRemoteMonitorStateChanged;
      app.RemoteMonitor.AutoScanStateChanged -= OnRemoteMonitorAutoScanStateChanged;
    }

    void OnAppIsConnectedChanged()
    {
      this.FireChange("IsConnected");
    }


    void OnRemoteMonitorStateChanged()
    {
      switch (app.RemoteMonitor.State)
      {
        case RemoteMonitorState.NotAvailable:
        if (hasBeenAvailable)
        {
          balloonTextHelper.Notify("ValsaRex", "Remote Connection Lost");
        }
        break;

        case RemoteMonitorState.Available:
        hasBeenAvailable = true;
        balloonTextHelper.Notify("ValsaRex", "Remote Connection Availble");
        break;
      }
    }

    void OnRemoteMonitorAutoScanStateChanged()
    {
      if (app.RemoteMonitor.AutoScanState == RemoteMonitorAutoScanState.Scanning)
      {
        balloonTextHelper.Notify("ValsaRex", "Auto Scan Started");
      }
    }



    /// <summary>
    /// Registers the page under its key and returns it with its own type, so the constructor fills
    /// the field and the dictionary entry in one step. Dictionary.Add throws on a duplicate key.
    /// </summary>
    T AddToDictionary<T>(ValsaRexPage page, T pageVM)where T:ValsaRexPageBase
    {
      pages.Add(page, pageVM);
      return pageVM;
    }

    /// <summary>
    /// Closes the outgoing page, raises the Page change, then loads the incoming page with the
    /// caller's state. Asking for the current page does nothing, so Load is not repeated and the
    /// state passed in is dropped.
    /// </summary>
    public void SetPage(ValsaRexPage page, object state = null)
    {
      if (this.page == page)
        return;

      pages[this.page].Close();
      UpdateStruct(ref this.page, page, "Page");
      pages[this.page].Load(state);
    }
    public ValsaRexPage Page
    {
      get { return page; }
    }


    public HomePage HomePage
    {
      get { return homePage; }
    }
    public ScanNetworkPage ScanNetworkPage
    {
      get { return scanNetworkPage; }
    }
    public SelectConnectionPage SelectConnectionPage
    {
      get { return selectConnectionPage; }
    }
    public ConnectingPage ConnectingPage
    {
      get { return connectingPage; }
    }
  }
}
