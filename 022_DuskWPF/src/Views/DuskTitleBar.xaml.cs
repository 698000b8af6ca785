/*
 * Draws a custom window title bar: a title label plus minimise, maximise and close buttons whose
 * images swap on hover. Once the template is applied it finds its host window, and every button,
 * double-click and drag then acts on that window. It also hooks the window's message loop so a
 * maximised window fills only the screen's working area. Maximising records the normal size on the
 * window through IIxsalinWindowWPF, so a later restore can put it back. Closing shuts the application
 * down for the main window, and otherwise runs the show/hide toggle taken from the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Ixsalin.Core.VM;
using Ixsalin.WPF;
using Ixsalin.Core;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace Dusk.WPF.Views
{
    /// <summary>
    /// Interaction logic for DuskTitleBar.xaml
    /// </summary>



    #region DUSK TITLEBAR

    public partial class DuskTitleBar : UserControl
    {
        /// <summary>
        /// SetTitle copies each new value into the TitleText label; the empty default never
        /// triggers it, so the label keeps its XAML content until Title is set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = 
            DependencyProperty.RegisterAttached( "Title", typeof( string ),
               typeof( DuskTitleBar ), new PropertyMetadata("", SetTitle ));
        public string Title {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void SetTitle(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
               DuskTitleBar titleBar = obj as DuskTitleBar;
            if (titleBar != null)
            {
                titleBar.TitleText.Content = e.NewValue.ToString();
            }
        }


        /// <summary>
        /// Registered under the name Maximisable; SetMaximisable shows or collapses the Max button,
        /// and OnDoubleClick checks the same flag, so hiding the button also disables double-click
        /// maximising.
        /// </summary>
        public static readonly DependencyProperty MaximisableProperty =
         DependencyProperty.RegisterAttached("Maximisable", typeof(bool),
            typeof(DuskTitleBar), new PropertyMetadata(true, SetMaximisable));
        public bool Maximisable {
            get { return (bool)GetValue(MaximisableProperty); }
            set { SetValue(MaximisableProperty, value); }
        }

        private static void SetMaximisable(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            DuskTitleBar titleBar = obj as DuskTitleBar;
            if (titleBar != null)
            {
                titleBar.Max.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        public static readonly DependencyProperty VMProperty =
         DependencyProperty.RegisterAttached("VM", typeof(IxsalinWindowVMBase),
            typeof(DuskTitleBar), new PropertyMetadata(null, SetVM));

        public IxsalinWindowVMBase VM
        {
            get { return (IxsalinWindowVMBase)GetValue(VMProperty); }
            set { SetValue(VMProperty, value); }
        }

        /// <summary>
        /// Takes ToggleVisibility from the new view model's ShowHideToggle; this is the only place
        /// it is assigned, so a non-main window needs VM set before its Close button can work.
        /// </summary>
        private static void SetVM(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            DuskTitleBar titleBar = obj as DuskTitleBar;
            if (titleBar != null)
            {
                titleBar.VM = (IxsalinWindowVMBase)e.NewValue;
                titleBar.ToggleVisibility = titleBar.VM.ShowHideToggle;
            }
        }

        
        /// <summary>
        /// Host window found in OnApplyTemplate; it is null until then, and every handler below
        /// dereferences it.
        /// </summary>
        Window parentWindow;

        ISmartToggle ToggleVisibility;

        BitmapImage minImageSourceDown;
        BitmapImage minImageSourceUp;
        Image minImage;
        BitmapImage maxImageSourceDown;
        BitmapImage maxImageSourceUp;
        Image maxImage;
        BitmapImage closeImageSourceDown;
        BitmapImage closeImageSourceUp;
        Image closeImage;

        public DuskTitleBar() {
            this.InitializeComponent();

            Min.Click += new System.Windows.RoutedEventHandler(Minimise);
            Max.Click += new System.Windows.RoutedEventHandler(Maximise);
            Close.Click += new System.Windows.RoutedEventHandler(OnClose);
            this.MouseDoubleClick += new MouseButtonEventHandler(OnDoubleClick);
            Min.MouseEnter += new System.Windows.Input.MouseEventHandler(Min_MouseEnter);
            Min.MouseLeave += new System.Windows.Input.MouseEventHandler(Min_MouseLeave);
            Max.MouseEnter += new System.Windows.Input.MouseEventHandler(Max_MouseEnter);
            Max.MouseLeave += new System.Windows.Input.MouseEventHandler(Max_MouseLeave);
            Close.MouseEnter += new System.Windows.Input.MouseEventHandler(Close_MouseEnter);
            Close.MouseLeave += new System.Windows.Input.MouseEventHandler(Close_MouseLeave);
            minImageSourceDown = new BitmapImage(new Uri("pack://application:,,,/Resources/min_up.png", UriKind.RelativeOrAbsolute));
            minImageSourceUp = new BitmapImage(new Uri("pack://application:,,,/Resources/min_down.png", UriKind.RelativeOrAbsolute));
            // Each button starts on its Up image, the not-hovered state; MouseEnter switches to
            // Down and MouseLeave restores Up.
            minImage = new Image { Source = minImageSourceUp };
            Min.Content = minImage;

            maxImageSourceDown = new BitmapImage(new Uri("pack://application:,,,/Resources/max_up.png", UriKind.RelativeOrAbsolute));
            maxImageSourceUp = new BitmapImage(new Uri("pack://application:,,,/Resources/max_down.png", UriKind.RelativeOrAbsolute));
            maxImage = new Image { Source = maxImageSourceUp };
            Max.Content = maxImage;

            closeImageSourceDown = new BitmapImage(new Uri("pack://application:,,,/Resources/close_up.png", UriKind.RelativeOrAbsolute));
            closeImageSourceUp = new BitmapImage(new Uri("pack://application:,,,/Resources/close_down.png", UriKind.RelativeOrAbsolute));
            closeImage = new Image { Source = closeImageSourceUp };
            Close.Content = closeImage;

            // Set scaling mode
            RenderOptions.SetBitmapScalingMode(minImage, BitmapScalingMode.HighQuality);
            RenderOptions.SetBitmapScalingMode(maxImage, BitmapScalingMode.HighQuality);
            RenderOptions.SetBitmapScalingMode(closeImage, BitmapScalingMode.HighQuality);
        }

        void Close_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            closeImage.Source = closeImageSourceUp;
        }

        void Close_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            closeImage.Source = closeImageSourceDown;
        }

        void Max_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            maxImage.Source = maxImageSourceUp;
        }

        void Max_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            maxImage.Source = maxImageSourceDown;
        }

        void Min_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            minImage.Source = minImageSourceUp;
        }

        void Min_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            minImage.Source = minImageSourceDown;
        }

        /// <summary>
        /// Runs once the template is applied, when Window.GetWindow can find the host; the message
        /// hook needs that window's handle.
        /// </summary>
        public override void OnApplyTemplate()
        {
            parentWindow = Window.GetWindow(this);
            this.win_SourceInitialized();
        }

        public void Minimise(object obj, EventArgs e)
        {
            parentWindow.WindowState = WindowState.Minimized;
        }

        public void Maximise(object obj, EventArgs e)
        {
            // The cast throws if the host window does not implement IIxsalinWindowWPF, which keeps
            // the pre-maximise size between calls.
            Ixsalin.WPF.IIxsalinWindowWPF aWPF = (Ixsalin.WPF.IIxsalinWindowWPF)parentWindow;

            if (parentWindow.WindowState == WindowState.Maximized)
            {
                // Restoring with no recorded size, such as a window first shown maximised with
                // OldWidth 0, falls back to 1000 by 720; a size saved as 1280 by 800 is put back
                // as is.
                if (aWPF.OldWidth == 0 || aWPF.OldHeight == 0)
                {
                    aWPF.Width = 1000;
                    aWPF.Height = 720;
                }
                else
                {
                    parentWindow.Width = aWPF.OldWidth;
                    parentWindow.Height = aWPF.OldHeight;
                }
                parentWindow.WindowState = WindowState.Normal;
            }
            else
            {
                // Read before the state changes, so the saved Width and Height are the
                // normal-state size.
                aWPF.OldWidth = parentWindow.Width;
                aWPF.OldHeight = parentWindow.Height;
                parentWindow.WindowState = WindowState.Maximized;
            }
        }

        public void OnDoubleClick(object obj, System.Windows.Input.MouseEventArgs e)
        {
            if (this.Maximisable)
            {
                Maximise(obj, e);
            }
        }

        public void OnClose(object obj, EventArgs e)
        {
            // Only the application's main window ends the process; other windows are hidden
            // through the view model's toggle instead of closing.
            if (this.parentWindow == Application.Current.MainWindow)
            {
                Application.Current.Shutdown();
            }
            else
            {
                ToggleVisibility.Toggle.Perform();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // DragMove moves the window while the bar is dragged; it is called only while the left
            // button is held, because DragMove requires that.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.parentWindow.DragMove();
            }
        }

        private void win_SourceInitialized()
        {
            // If no HwndSource exists for the handle, no hook is added and maximising keeps the
            // system's default bounds.
            HwndSource handle = HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this.parentWindow).Handle);

            if (handle == null) return;
            handle.AddHook(WindowProc);
        }
        
        /// <summary>
        /// Answers only the message whose lParam WmGetMinMaxInfo reads, marking it handled; every
        /// message gets zero back, and other messages are left unhandled.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            return (IntPtr)0;
        }

        /// <summary>
        /// Rewrites the MINMAXINFO that lParam points to so the maximised position and size match
        /// the current monitor's working area. Example: bounds 0,0 to 1920,1080 with a 40-pixel
        /// taskbar on the left give a working area starting at left 40, so ptMaxPosition becomes
        /// 40,0 and ptMaxSize 1880,1080.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            System.Windows.Forms.Screen CurrentScreen = System.Windows.Forms.Screen.FromHandle( hwnd);
            System.Drawing.Rectangle workingArea = CurrentScreen.WorkingArea;
            System.Drawing.Rectangle monitorArea = CurrentScreen.Bounds;
            // Position is measured from the monitor's own origin, hence the difference from
            // monitorArea rather than the working area's raw coordinates.
            mmi.ptMaxPosition.x = Math.Abs(workingArea.Left - monitorArea.Left);
            mmi.ptMaxPosition.y = Math.Abs(workingArea.Top - monitorArea.Top);
            mmi.ptMaxSize.x = Math.Abs(workingArea.Right - workingArea.Left);
            mmi.ptMaxSize.y = Math.Abs(workingArea.Bottom - workingArea.Top);
           


            // Copies the changed values back into the buffer lParam points to, which is how the
            // window manager receives them.
            Marshal.StructureToPtr(mmi, lParam, true);
        }
    }

    /// <summary>
    /// Sequential layout keeps the fields in declared order, so Marshal copies them to and from the
    /// native buffer field for field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    };



    #endregion DUSK TITLEBAR
}
