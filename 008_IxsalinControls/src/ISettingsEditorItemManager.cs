/*
 * Adds a Shutdown call to the shared settings item contract.
 */
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorItemManager : ISettingsEditorItem
	{
		void Shutdown();
	}
}
