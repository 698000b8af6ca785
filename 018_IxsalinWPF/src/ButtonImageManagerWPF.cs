/*
 * Loads the toolbar button pictures once from the application's packed resources into a dictionary
 * keyed by ButtonType. Each request then gets a new AutoGreyImage showing the chosen picture.
 * GetButton builds the image on the calling thread when that thread has a SynchronizationContext.
 * Otherwise it builds it on the application dispatcher and waits for the result. Callers receive
 * the image as object, so they need no WPF types.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading;
using System;
using Ixsalin.WPF.Controls;
using System.Windows.Media;
using Ixsalin.Image;
using Ixsalin.Core;

namespace Ixsalin.WPF
{
    /// <summary>
    /// WPF implementation of the button image manager.
    /// </summary>
    public class ButtonImageManagerWPF : IButtonImageManager
    {
        /// <summary>
        /// Filled only by the constructor; each picture is shared by every image GetButton creates
        /// for that type.
        /// </summary>
        private Dictionary<ButtonType, BitmapImage> imageDict;

        public ButtonImageManagerWPF()
        {
            this.imageDict = new Dictionary<ButtonType, BitmapImage>();
            // Every ButtonType that GetButton can serve must appear in this list. A missing type
            // makes the lookup throw KeyNotFoundException, and a type listed twice makes Add throw
            // ArgumentException.
            AddImage(ButtonType.ExposureStart, "pack://application:,,,/Resources/play_up.png");
            AddImage(ButtonType.ExposureStop, "pack://application:,,,/Resources/stop_up.png");
            AddImage(ButtonType.LoopUp, "pack://application:,,,/Resources/loop_up.png");
            AddImage(ButtonType.LoopDown, "pack://application:,,,/Resources/loop_down.png");
            AddImage(ButtonType.AutoSaveUp, "pack://application:,,,/Resources/auto_up.png");
            AddImage(ButtonType.AutoSaveDown, "pack://application:,,,/Resources/auto_down.png");
            AddImage(ButtonType.SaveUp, "pack://application:,,,/Resources/save_up.png");
            AddImage(ButtonType.SaveDown, "pack://application:,,,/Resources/save_down.png");
            AddImage(ButtonType.UpArrowUp, "pack://application:,,,/Resources/upArrow_up.png");
            AddImage(ButtonType.UpArrowDown, "pack://application:,,,/Resources/upArrow_down.png");
            AddImage(ButtonType.DownArrowUp, "pack://application:,,,/Resources/downArrow_up.png");
            AddImage(ButtonType.DownArrowDown, "pack://application:,,,/Resources/downArrow_down.png");
            AddImage(ButtonType.BinUp, "pack://application:,,,/Resources/bin_up.png");
            AddImage(ButtonType.BinDown, "pack://application:,,,/Resources/bin_down.png");
            AddImage(ButtonType.AddUp, "pack://application:,,,/Resources/add_up.png");
            AddImage(ButtonType.AddDown, "pack://application:,,,/Resources/add_down.png");
            AddImage(ButtonType.CrossDown, "pack://application:,,,/Resources/close_down.png");
            AddImage(ButtonType.CrossUp, "pack://application:,,,/Resources/close_up.png");
            AddImage(ButtonType.PlainUp, "pack://application:,,,/Resources/plain_up.png");
            AddImage(ButtonType.PlainDown, "pack://application:,,,/Resources/plain_down.png");
            AddImage(ButtonType.LeftArrowUp, "pack://application:,,,/Resources/leftArrow_up.png");
            AddImage(ButtonType.LeftArrowDown, "pack://application:,,,/Resources/leftArrow_down.png");
            AddImage(ButtonType.RightArrowUp, "pack://application:,,,/Resources/rightArrow_up.png");
            AddImage(ButtonType.RightArrowDown, "pack://application:,,,/Resources/rightArrow_down.png");
        }

        private void AddImage(ButtonType type, string source)
        {
            // The pack URI points at a file compiled into the application's resources under
            // Resources.
            this.imageDict.Add(type, new BitmapImage(new Uri(source, UriKind.RelativeOrAbsolute)));
        }

        #region IButtonImageManager Members

        /// <summary>
        /// Gets the button.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <returns>As the same type the implementation uses.</returns>
        public object GetButton(ButtonType type)
        {
            // A new element is made on every call because a WPF element can have only one parent,
            // while the BitmapImage it shows can be shared.
            if (SynchronizationContext.Current != null)
            {
                var aag = new AutoGreyImage
                {
                    Source = imageDict[type],

                };
                // HighQuality scaling keeps the picture smooth when the button is drawn at a size
                // other than the file's.
                RenderOptions.SetBitmapScalingMode(aag, BitmapScalingMode.HighQuality);
                return aag;
            }
            else
            {
                // Application.Current must exist here; Dispatcher.Invoke blocks until the UI
                // thread has built the image and hands it back as object.
                return Application.Current.Dispatcher.Invoke(new Func<object>(() =>
                {
                    var aag = new AutoGreyImage
                    {
                        Source = imageDict[type],
                    };
                    RenderOptions.SetBitmapScalingMode(aag, BitmapScalingMode.HighQuality);

                    return aag;
                }), new object[0]);
            }
        }

        #endregion
    }
}
