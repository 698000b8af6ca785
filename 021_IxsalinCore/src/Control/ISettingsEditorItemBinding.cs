/*
 * Lets a settings item binding reload the value it shows when asked.
 */

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorItemBinding
	{
		void RefreshValue();
	}
}
