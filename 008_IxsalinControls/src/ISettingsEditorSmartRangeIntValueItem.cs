using System;
using Ixsalin.Core;
using System.ComponentModel;
using A = Ixsalin.CoreNET.Internal;

namespace Ixsalin.Controls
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
