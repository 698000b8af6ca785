/*
 * A text box that drops typed input containing any character other than 0 to 9 before the box sees
 * it.
 */
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Ixsalin.WPF.Controls
{
	public class TextBoxNumeric : TextBox
	{
		private static readonly Regex regex = new Regex("[^0-9]+"); 

		static bool IsTextAllowed(string text)
		{
			return !regex.IsMatch(text);
		} 

		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			if (!IsTextAllowed(e.Text))
				e.Handled = true;

			base.OnPreviewTextInput(e);
		}
	}
}
