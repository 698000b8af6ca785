/*
 * Drives the network scan screen. It shows scan progress as a percentage, and when a scan
 * completes while this page is current, it picks what to show from the devices found. No device
 * shows a retry screen, a single Ethernet device jumps to SelectConnection, a single device of any
 * other type shows the Wi-Fi notice, and several devices fill a list the user chooses from. Back
 * steps from the Wi-Fi notice to the list when a list exists; otherwise it stops the scan and goes
 * home.
 */
using System.Windows.Input;
using Ixsalin.WPF;
using ValsaRex.Core;
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace ValsaRex.VM
{
  public class ScanNetworkPage : ValsaRexPageBase
  {
    SimpleCommand back;
    SimpleCommand retry;
    SimpleCommand select;
    SimpleCommand wifiOK;

    ValsaRexConnectionVM selectedConnection;

    string progress;
    ScanNetworkPageMode mode;

    ObservableCollection<ValsaRexConnectionVM> connections;

    public ScanNetworkPage(IValsaRexApp app, IValsaRexPageSelector pageSelector) : base(app, pageSelector)
    {
      this.back = new SimpleCommand(OnBack, true);
      this.retry = new SimpleCommand(OnRetry, true);
      // Select stays disabled until an entry in the list is chosen.
      this.select = new SimpleCommand(OnSelect, false);
      this.wifiOK = new SimpleCommand(() => GoToPage(ValsaRexPage.Home), true);

      this.selectedConnection = null;
      this.connections = new ObservableCollection<ValsaRexConnectionVM>();

      this.progress = "0%";
      this.mode = ScanNetworkPageMode.Scanning;

      app.NetworkScanner.ScanProgress.ProgressChanged += OnScanProgressChanged;
      app.NetworkScanner.StateChanged += OnNetworkScannerStateChanged;
    }
    protected override void DoShutdown()
    {
      app.NetworkScanner.ScanProgress.ProgressChanged -= OnScanProgressChanged;
      app.NetworkScanner.StateChanged -= OnNetworkScannerStateChanged;
    }

    private void OnNetworkScannerStateChanged()
    {
      // Scanner events that arrive while another page is current are ignored, so a scan that
      // finishes then does not navigate away.
      if (!IsOnPage)
        return;

      switch (app.NetworkScanner.State)
      {
        case NetworkScannerState.Scanning:
        SetMode(ScanNetworkPageMode.Scanning);
        break;

        case NetworkScannerState.Complete:
        {
            var connections = this.app.NetworkScanner.Connections;

          if (connections.Count == 0)
          {
            SetMode(ScanNetworkPageMode.NoConnections);
          }
          else if (connections.Count == 1)
          {
            if (connections[0].ConnectionType == ValsaRexConnectionType.Ethernet)
              GoToPage(ValsaRexPage.SelectConnection);
            else
              SetMode(ScanNetworkPageMode.WifiOnly);
          }
          else
          {
            SetMode(ScanNetworkPageMode.MultipleConnections);

            // The list is rebuilt from scratch on each completed scan and the selection is
            // cleared, which disables Select until the user picks again.
            this.connections.Clear();
            foreach (var info in connections)
              this.connections.Add(new ValsaRexConnectionVM(info.Host, info.ConnectionType));

            FireChange("Connections");
            SetSelectedConnection(null);
          }
        }
        break;
      }
    }

    void OnScanProgressChanged()
    {
      // Progress updates are not gated by IsOnPage, so the text keeps following the scanner from
      // any page.
      this.UpdateString(ref progress,
        string.Format("{0}%", app.NetworkScanner.ScanProgress.Progress.ClosestInt()),
        "Progress");
    }

    void OnRetry()
    {
      // The screen switches to Scanning at once rather than waiting for the scanner's Scanning
      // state.
      SetMode(ScanNetworkPageMode.Scanning);
      app.NetworkScanner.Scan();
    }
    void OnBack()
    {
      // Example: with three devices listed, choosing a non-Ethernet one sets WifiOnly, and Back
      // then returns to the list. With a single device, Back stops the scan and goes home.
      if (this.app.NetworkScanner.Connections.Count > 1 && this.mode == ScanNetworkPageMode.WifiOnly)
      {
        SetMode(ScanNetworkPageMode.MultipleConnections);
        return;
      }

      this.app.NetworkScanner.StopScan();
      GoToPage(ValsaRexPage.Home);
    }
    
    void SetMode(ScanNetworkPageMode mode)
    {
      this.UpdateStruct(ref this.mode, mode, "Mode");
    }

    void SetSelectedConnection(ValsaRexConnectionVM value)
    {
      this.selectedConnection = value;
      this.select.SetCanExecute(value != null);
      
      this.FireChange("SelectedConnection");
    }
    void OnSelect()
    {
      if (this.selectedConnection == null)
        return;

      // The chosen host is handed to the app before the next step, whether that step is the wired
      // setup or the Wi-Fi notice.
      app.SetConnection(this.selectedConnection.Host);

      if(this.selectedConnection.Type == ValsaRexConnectionType.Ethernet)
        this.GoToPage(ValsaRexPage.SelectConnection);
      else
        SetMode(ScanNetworkPageMode.WifiOnly);
    }


    public ScanNetworkPageMode Mode { get { return mode; } }
    public string Progress { get { return progress; } }
    public ICommand Retry { get { return retry; } }
    public ICommand WifiOK { get { return wifiOK; } }
    public ICommand Back { get { return back; } }
    public ICommand Select { get { return select; } }
    public ValsaRexConnectionVM SelectedConnection { get { return selectedConnection; } set { SetSelectedConnection(value); } }
    public ObservableCollection<ValsaRexConnectionVM> Connections { get { return connections; } }
  }
}
