/*
 * A settings item holding a file as its string value.
 */
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorFileItem : ISettingsEditorItemManager
	{
		string Value { get; set; }
	}
}
