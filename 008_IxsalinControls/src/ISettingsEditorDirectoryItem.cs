/*
 * A settings item holding a directory as its string value.
 */
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorDirectoryItem : ISettingsEditorItemManager
	{
		string Value { get; set; }
	}
}
