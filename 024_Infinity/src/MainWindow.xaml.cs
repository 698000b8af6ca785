/*
 * Hosts the image and a control layer, and builds its view model from the application-wide statics
 * set up in App. Keys are received by a transparent grid that sits beneath everything else. Ctrl+C
 * copies the shown image; other keys are collected and compared with a fixed code which, once
 * typed, turns on the hidden settings. Full screen stretches the image border over the whole grid
 * instead of changing the window style.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ixsalin.WPF;
using Infinity.Model;
using Infinity.VM;
using Ixsalin.Core;
using Ixsalin.Broadcasting;
using System.Windows.Media.Effects;
using Ixsalin.WPF.Controls;
using System.Windows.Interop;
using Ixsalin.Image;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Infinity
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window,  IIxsalinWindowWPF
    {
        private InfinityAppVM vm;
        private IHiddenSettings hiddenSettings;
        private WindowPositionHelper windowPosition;
        /// <summary>
        /// Holds the key names typed since the last click or reset, and is compared with
        /// hiddenPassword after every key.
        /// </summary>
        private StringBuilder hiddenText;
        private string hiddenPassword;
        private FullScreenControl fullScreenControl;

        public MainWindow()
        {
            try
            {
                InitializeComponent();

                this.Topmost = true;

                this.OldHeight = 500;
                this.OldWidth = 805;   


                this.fullScreenControl = new FullScreenControl(
                    this.MakeFullScreen,
                    this.BackFromFullScreen);

                // The helper gets the data directory and this window, and it is shut down again in
                // OnClosing.
                this.windowPosition = new WindowPositionHelper(App.InfinityApplication.DataDir, this);

                this.vm = new InfinityAppVM(
                    App.TimingHelper,
                    App.InfinityApplication,
                    fullScreenControl);
                this.DataContext = this.vm;

                this.hiddenText = new StringBuilder();
                this.hiddenPassword = "ATIKROCKS";
                this.hiddenSettings = App.InfinityApplication.Settings.Settings.HiddenSettings;

                // A Grid cannot take keyboard focus by default, so without this KeyDown would
                // never reach OnKeyDown.
                this.SecretGrid.Focusable = true;
                this.SecretGrid.MouseDown += this.OnMouseDown;
                this.SecretGrid.KeyDown += this.OnKeyDown;
            }
            catch(Exception ex)
            {
                CrashReporter.WriteException("MainWindow", ex);
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click starts a fresh attempt at the code. Focus is cleared and then set on the
            // grid, so later keys go to it instead of to whatever control held focus.
            this.hiddenText.Length = 0;
            Keyboard.ClearFocus();
            Keyboard.Focus(this.SecretGrid);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // While Ctrl is held, only C is handled here. Any other key, including the Ctrl key
            // itself, falls through, and its name, such as "LeftCtrl", is appended like a letter.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (e.Key == Key.C)
                {
                    this.ImageControl.CopyImage();
                    return;
                }
            }

            // Key.ToString gives key names, so a letter key adds one character but other keys add
            // several, such as "D1" for the 1 key.
            this.hiddenText.Append(e.Key.ToString());
            if (this.hiddenText.ToString().ToUpper() == this.hiddenPassword)
            {
                this.hiddenSettings.ShowHiddenSettings.Value = true;
            }
            else
            {
                // The buffer is emptied only once it is longer than the code, so one stray key
                // spoils the attempt. Traced: one stray key plus eight code letters is nine
                // characters, which matches nothing but is not too long; the ninth letter makes
                // ten, which is over nine, so the buffer is cleared.
                if (this.hiddenText.Length > this.hiddenPassword.Length)
                {
                    this.hiddenText.Length = 0;
                }
            }
        }

        private void MakeFullScreen()
        {
            // The border moves to cell 0,0 and spans all three rows and both columns.
            // COMPOSITION_CANVAS comes later in the XAML, so it still draws on top of the image.
            Grid.SetRow(this.ImageBorder, 0);
            Grid.SetColumn(this.ImageBorder, 0);
            Grid.SetRowSpan(this.ImageBorder, 3);
            Grid.SetColumnSpan(this.ImageBorder, 2);
        }

        private void BackFromFullScreen()
        {
            // Puts the border back in row 1, column 1 with single spans, matching its place in the
            // XAML.
            Grid.SetRow(this.ImageBorder, 1);
            Grid.SetColumn(this.ImageBorder, 1);
            Grid.SetRowSpan(this.ImageBorder, 1);
            Grid.SetColumnSpan(this.ImageBorder, 1);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            this.vm.Shutdown();
            this.windowPosition.Shutdown();
        }

        public double OldWidth { get; set; }
        public double OldHeight { get; set; }
    }
}
