/*
 * Lets a settings item binding reload the value it shows when asked.
 */
using System.Windows;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorItemBinding
	{
		void RefreshValue();
	}
}
