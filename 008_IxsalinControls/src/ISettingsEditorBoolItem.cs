/*
 * A settings item that holds a boolean value.
 */
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorBoolItem : ISettingsEditorItemManager
	{
		bool Value { get; set; }
	}
}
