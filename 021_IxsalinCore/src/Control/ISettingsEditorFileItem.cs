/*
 * A settings item holding a file as its string value.
 */
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorFileItem : ISettingsEditorItemManager
	{
		string Value { get; set; }
	}
}
