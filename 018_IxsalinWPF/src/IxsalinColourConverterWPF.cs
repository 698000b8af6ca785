/*
 * Maps the program's colour codes to WPF brushes for data binding. Each brush is built on first
 * request and cached in a static dictionary, so later requests for the same code return the same
 * brush instance. None maps to a null brush, which is cached too, and any code not listed
 * throws. A shared instance is exposed for use from bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Ixsalin.Core;
using System.Windows.Media;
using System.Windows;

namespace Ixsalin.WPF
{
    public class IxsalinColourConverterWPF : IValueConverter
    {
        private static IxsalinColourConverterWPF app = new IxsalinColourConverterWPF();
        public static IxsalinColourConverterWPF App { get { return app; } }

        /// <summary>
        /// Shared by every instance and never cleared, so it holds at most one entry per colour
        /// code.
        /// </summary>
        static Dictionary<IxsalinColour, Brush> colours = new Dictionary<IxsalinColour, Brush>();
        #region IValueConverter Members

        /// <summary>
        /// Casts value directly to IxsalinColour, so a value of any other type throws; targetType,
        /// parameter and culture are not used.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert((IxsalinColour)value);

        }
        public static Brush Convert(IxsalinColour colour)
        {
            Brush convert;
            // A cached null for None also matches here, so after the first request None
            // returns null without reaching the switch.
            if (colours.TryGetValue(colour, out convert))
            {
                return convert;
            }
            switch (colour)
            {
                case IxsalinColour.Red:
                    convert = new SolidColorBrush(Colors.Red);
                    break;
                case IxsalinColour.LightRed:
                    convert = new SolidColorBrush(Colors.Pink);
                    break;
                case IxsalinColour.DarkRed:
                    convert = new SolidColorBrush(Colors.DarkRed);
                    break;
                case IxsalinColour.Orange:
                    convert = new SolidColorBrush(Colors.Orange);
                    break;
                case IxsalinColour.Yellow:
                    convert = new SolidColorBrush(Colors.Yellow);
                    break;
                case IxsalinColour.Green:
                    convert = new SolidColorBrush(Colors.Green);
                    break;
                case IxsalinColour.LightGreen:
                    convert = new SolidColorBrush(Colors.LightGreen);
                    break;
                case IxsalinColour.DarkGreen:
                    convert = new SolidColorBrush(Colors.DarkGreen);
                    break;
                case IxsalinColour.Blue:
                    convert = new SolidColorBrush(Colors.Blue);
                    break;
                case IxsalinColour.White:
                    convert = new SolidColorBrush(Colors.White);
                    break;
                case IxsalinColour.Gray:
                    convert = new SolidColorBrush(Colors.LightGray);
                    break;
                case IxsalinColour.Black:
                    convert = new SolidColorBrush(Colors.Black);
                    break;
                case IxsalinColour.Transparent:
                    convert = new SolidColorBrush(Colors.Transparent);
                    break;
                case IxsalinColour.None:
                    convert = null;
                    break;
                default:
                    // The throw happens before Add, so an unlisted code is never cached and throws
                    // on every call.
                    throw new NotImplementedException("Colour Not Implemented!");
            }
            colours.Add(colour, convert);
            return convert;
        }

        /// <summary>
        /// Always returns null; converting a brush back to a colour code is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
