/*
 * Exposes a list of editable setting items and an event raised on update.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditor
	{
		IArray<ISettingsEditorItem> Items { get; }

		event EventHandler Updated;
	}
}
