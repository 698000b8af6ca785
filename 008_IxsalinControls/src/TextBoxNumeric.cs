/*
 * Marks the preview text event as handled whenever the typed text holds any non-digit, so the
 * TextBox does not insert that text.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixsalin.Controls
{
    public class TextBoxNumeric : TextBox
    {
        private static readonly Regex regex;

        static TextBoxNumeric()
        {
            // "12" finds no match and is allowed. "1a" matches "a" and is blocked. Empty text
            // never matches, so it is allowed.
            regex = new Regex("[^0-9]+");
        }
        
        private static bool IsTextAllowed(string text)
        {
            return !regex.IsMatch(text);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!IsTextAllowed(e.Text))
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }
    }
}
