/*
 * Sets how the application's tool tips look: one style for every ToolTip, kept in the
 * application's resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dusk.WPF
{
    public static class ToolTipControl
    {
        public static void SetBackgroundColour(Brush brush)
        {
            var style = new Style(typeof(ToolTip));
            style.Setters.Add(new Setter(Control.BackgroundProperty, brush));
            Application.Current.Resources[typeof(ToolTip)] = style;
        }
    }
}
