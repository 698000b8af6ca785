/*
 * A settings item that holds a boolean value.
 */
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorBoolItem : ISettingsEditorItemManager
	{
		bool Value { get; set; }
	}
}
