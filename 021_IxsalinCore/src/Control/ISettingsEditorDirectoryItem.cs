/*
 * A settings item holding a directory as its string value.
 */
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorDirectoryItem : ISettingsEditorItemManager
	{
		string Value { get; set; }
	}
}
