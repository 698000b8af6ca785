/*
 * Adds a Shutdown call to the shared settings item contract.
 */
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorItemManager : ISettingsEditorItem
	{
		void Shutdown();
	}
}
