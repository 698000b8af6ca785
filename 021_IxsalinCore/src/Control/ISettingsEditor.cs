/*
 * Exposes a list of editable setting items and an event raised on update.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditor
	{
		IArray<ISettingsEditorItem> Items { get; }
		string TitleSharedColumnSize { get; set; }
		string ValueSharedColumnSize { get; set; }

		event EventHandler Updated;
	}
}
