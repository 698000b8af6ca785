/*
 * Builds the tray icon and a hidden main window, then creates the proxy of the BraroTro service's
 * app (over TCP 1720 on this machine) and its view model on a shared timing helper. The window is
 * kept alive between uses: a click on the tray icon shows it, and closing only hides it. The order
 * of steps matters: the view model needs the app, and the timer starts only after
 * InitializeComponent has set up the bindings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Resources;
using Ixsalin.Core;
using Ixsalin.WPF;
using ValsaRex.Proxy;
using ValsaRex.VM;
using NotifyIcon = System.Windows.Forms.NotifyIcon;

namespace ValsaRex
{
  public partial class MainWindow
  {
    ITimingHelperManager timingHelper;
    ValsaRexVM vm;
    ValsaRexAppProxy app;

    public MainWindow()
    {
      Hide();

      NotifyIcon notifyIcon = new NotifyIcon();
      System.Windows.Application.Current.Exit += (s, args) =>
      {
        if (vm != null)
          vm.Shutdown();

        if (app != null)
          app.Shutdown();

        notifyIcon.Dispose();
      };

      Stream stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/ValsaRex;component/Images/Ixsalin.ico")).Stream;
      notifyIcon.Icon = new Icon(stream);
      notifyIcon.Visible = true;
      notifyIcon.Click += new EventHandler(OnNotifyIconClick);

      IxsalinBalloonTextHelper balloonTextHelper = new IxsalinBalloonTextHelper(notifyIcon);

      ShowInTaskbar = false;

      timingHelper = TimingHelperFactoryWPF.CreateWPF(1);

		try {
			// If creating the service app throws UnauthorizedAccessException, the timer is
			// stopped, the application shuts down and vm stays null. That is why the exit handler
			// checks for null.
			app = new ValsaRexAppProxy(new ClientAppConnection(timingHelper, "localhost", 1720).Socket);
		} catch (UnauthorizedAccessException) {
			System.Windows.Forms.MessageBox.Show ("Please run ValsaRex once as an Administrator to allow your settings to be saved\n" +
				"To do so find ValsaRex in the start menu and right click on it. Under the 'More' option you will find 'Run as administrator'\n" +
				"Subsequently you may run ValsaRex normally.");
			timingHelper.Stop ();
			System.Windows.Application.Current.Shutdown ();
			return;
		}

      vm = new ValsaRexVM(app, balloonTextHelper);
    

      DataContext = vm;

      InitializeComponent();

      timingHelper.Start();
    }


    protected override void OnClosing(CancelEventArgs e)
    {
      // Cancelling the close keeps the window object, so a tray click can show it again. The view
      // model and the app are shut down when the application exits.
      e.Cancel = true;
      Visibility = Visibility.Hidden;
    }

    private void OnNotifyIconClick(object sender, EventArgs e)
    {
      Visibility = Visibility.Visible;
      Activate();
    }
  }
}
