/*
 * The shared contract for setting items: a fixed ID and type, an editable title, and flags for
 * editing and visibility.
 */
using System;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorItem
	{
		string ID { get; }
		SettingsEditorItemType Type { get; }

		string Title { get; set; }
		string Tooltip { get; set; }
		bool CanEdit { get; set; }
		bool IsVisible { get; set; }
	}
}
