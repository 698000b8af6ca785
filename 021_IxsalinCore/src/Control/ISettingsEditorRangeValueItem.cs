using Ixsalin.Core;
using System.ComponentModel;


namespace Ixsalin.Core.Control
{
	/// <summary>
	/// Setting Editor RangeValue item.
	/// </summary>
	public interface ISettingsEditorRangeValueItem : ISettingsEditorItemManager
	{
	    /// <summary>
	    /// Gets or sets the value.
	    /// </summary>
	    /// <value>The value.</value>
	    double Value { get; set; }

        /// <summary>
        /// Gets or sets the type of the range value display.
        /// </summary>
        /// <value>The type of the range value display.</value>
        RangeControlValueDisplayType DisplayType { get; set; }
	}
}
