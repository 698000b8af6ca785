/*
 * Hosts a tool window whose visibility follows the wrapped IIxsalinWindow's ShowHideToggle. Its
 * placement is handed to a WindowPositionHelper built from the settings folder, this window and
 * its title. The helper is shut down when either the owner or this window closes. The explicit
 * interface members pass straight through to the Window's own Top, Left, WindowState and Topmost.
 */
using System.Windows;
using Ixsalin.Core.VM;
using Ixsalin.Core;
using System.ComponentModel;

namespace Ixsalin.WPF
{
    /// <summary>
    /// Wrapper around a window.
    /// </summary>
    public class IxsalinWindowWPF : Window, IIxsalinWindowWPF
    {
        /// <summary>
        /// The wrapped view model; its ShowHideToggle drives this window's Visibility and is also
        /// exposed as ShowHideWindow.
        /// </summary>
        private IIxsalinWindow window;
        private WindowPositionHelper positionHelper;

        /// <summary>
        /// Creates a new wrapper.
        /// </summary>
        public IxsalinWindowWPF(Window owner, IIxsalinWindow window, string title, string settingsDir)
        {
            this.Owner = owner;
            this.window = window;
            this.positionHelper = new WindowPositionHelper(settingsDir, this, title);
            this.window.ShowHideToggle.IsOn.Updated += OnWindowVisibilityChanged;
            // This handler and OnClosing both call Shutdown, so it can run twice when the owner
            // closes and then this window closes.
            owner.Closing += new CancelEventHandler(Owner_Closing);
        }

        private void Owner_Closing(object sender, CancelEventArgs e)
        {
            this.positionHelper.Shutdown();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            this.positionHelper.Shutdown();
            base.OnClosing(e);
            // Unsubscribed after base.OnClosing, so later toggle updates no longer change this
            // window's Visibility.
            this.window.ShowHideToggle.IsOn.Updated -= OnWindowVisibilityChanged;
            if (this.Owner != null)
                this.Owner.Closing -= new CancelEventHandler(Owner_Closing);
        }

        private void OnWindowVisibilityChanged()
        {
            // The window is hidden, not closed, so it can reappear when the toggle turns back on.
            this.Visibility = window.ShowHideToggle.IsOn.Value ? Visibility.Visible : Visibility.Hidden;
        }
		
		#region " Properties "

        public ISmartToggle ShowHideWindow
        {
            get { return window.ShowHideToggle; }
        }
		
		
		/// <summary>
		/// OldWidth and OldHeight are plain stored values that start at 0.0; nothing in this class
		/// reads them.
		/// </summary>
		private double _oldWidth = 0.0;
		public double OldWidth 
		{
			get {
			    return _oldWidth;
			}
			
			set {
			    _oldWidth = value;
			}
		}
		
		private double _oldHeight = 0.0;
		public double OldHeight 
		{
			get {
			    return _oldHeight;
			}
			
			set {
			    _oldHeight = value;
			}
		}
		
		#endregion
        #region IIxsalinWindowWPF Members

        double IIxsalinWindowWPF.Top
        {
            get
            {
                return Top;
            }
            set
            {
                Top = value;
            }
        }

        double IIxsalinWindowWPF.Left
        {
            get
            {
                return Left;
            }
            set
            {
                Left=value;
            }
        }

        WindowState IIxsalinWindowWPF.WindowState
        {
            get
            {
                return WindowState;
            }
            set
            {
                WindowState = value;
            }
        }

        bool IIxsalinWindowWPF.Topmost
        {
            get
            {
                return Topmost;
            }
            set
            {
                Topmost=value;
            }
        }

        #endregion
    }
}
