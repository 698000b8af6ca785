using System;
using Ixsalin.Core;
using System.ComponentModel;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// Setting Editor RangeValue item.
	/// </summary>
	public interface ISettingsEditorSmartRangeIntValueItem : ISettingsEditorItemManager
	{
        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <value>The range.</value>
	    ISmartRangeInt Range { get; }
	}
}
