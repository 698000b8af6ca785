/*
 * A numeric settings item with a minimum, a maximum and an increment, each paired with its own
 * change event.
 */
using System;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorNumberItem : ISettingsEditorItemManager
	{
		double Value { get; set; }
		double Min { get; set; }
		double Max { get; set; }
		double Increment { get; set; }

		event EventHandler MinChanged;
		event EventHandler MaxChanged;
		event EventHandler IncrementChanged;
	}
}
